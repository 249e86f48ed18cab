/*
 * Describes one predefined district: its key, text, colour, enabled flag, state and the keys it
 * contains. A new instance is enabled and has an empty KeysIn list.
 */
using System.Collections.Generic;
using System.Diagnostics;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal
{
	[DebuggerDisplay("Key={Key}, Type={GetType()}")]
	public class PredefinedDistrict
	{
		public PredefinedDistrict()
		{
			KeysIn = new List<object>();
			Enabled = true;
		}

		public object Key
		{
			get; set;
		}

		public string Description
		{
			get; set;
		}

		public Color Color
		{
			get; set;
		}

		public bool Enabled
		{
			get; set;
		}

		public DistrictStates DistrictStates
		{
			get; set;
		}

		public List<object> KeysIn
		{
			get; internal set;
		}

		/// <summary>
		/// Returns null for a null district, so it can serve as a key selector over lists that
		/// contain nulls.
		/// </summary>
		public static object SelectKey(PredefinedDistrict pd)
		{
			return pd?.Key;
		}
	}
}
