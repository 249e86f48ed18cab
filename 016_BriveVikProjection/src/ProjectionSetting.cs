/*
 * Holds a projection's names, key, visibility and setting tables; DisplayName picks a name by UI
 * culture and DefaultSetting returns the first table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace BriveVik.Projection
{
	public class ProjectionSetting
	{
		public string DisplayNameDE;		// display name in German
		public string DisplayNameEN;		// display name in English
		public string Key;
		public bool IsPublic;
		public List<Hashtable> Settings;
		
		// c'tor()
		public ProjectionSetting() 
		{
			Settings = new List<Hashtable>();
		}

		public string DisplayName
		{
			get 
			{
				// Only LCID 1033 (en-US) gets the English name; other English cultures fall back
				// to German.
				if( CultureInfo.CurrentUICulture.LCID == 1033 )
					return this.DisplayNameEN;
				return this.DisplayNameDE;
			}
		}

		public Hashtable DefaultSetting
		{
			get 
			{
				if( this.Settings.Count > 0 )
					return this.Settings[0] as Hashtable;
				// An empty list gives null rather than an exception.
				return null;
			}
		}
	}
}
