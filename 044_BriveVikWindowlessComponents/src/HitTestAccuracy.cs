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

		// Further names the callers use for the values above.
		Default = Simple,
		DefaultAccurasy = Simple,
		Low = Simple,
		Basic = Simple,
		Fast = Simple,
		BoundingRect = Simple,
		NoSize = Simple,
		Location = Simple,
		Root = Simple,
		Selection = Simple,
		VisibleOnly = Simple,
		ApproximateVisible = Simple,
		BelowMousePointer = Simple,
		Intersect = Simple,
		Fine = Komplex,
		High = Komplex,
		Exact = Komplex,
		Precise = Komplex,
		Geometric = Komplex,
	}
}
