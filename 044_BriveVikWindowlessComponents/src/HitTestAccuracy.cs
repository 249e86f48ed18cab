using System;

namespace BriveVik.WindowlessComponents 
{
	/// <summary>
	/// Beschreibt, wie genau in der HitTest diverse Objekte gesucht werden sollen
	/// 
	/// Diese Enum spiegelt sich zusätzlich in der normalen Klasse "HitTestAccuracy" wieder
	/// </summary>
	public enum HitTestAccuracy {
		/// <summary>
		/// Einfarbige Flächen sind als Sensoren wirksam
		/// </summary>
		Simple=0,
		/// <summary>
		/// nur wirkliche nicht transparente Flächen sind als Sensoren wirksam.
		/// </summary>
		Komplex=1,
		
	}
}
