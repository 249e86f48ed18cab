using System;
using System.ComponentModel;

namespace BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents
{
	public class AutoUpdateEventArgs : System.EventArgs
	{
		#region Modus Eigenschaft

		/// <summary>
		/// Flags: both operations may be combined in one value.
		/// </summary>
		[Flags]
		public enum Operationen : int
		{
            /// <summary>
            /// Der DistrictPropertyStore wird nach Änderungen an der Referenz angepasst.
            /// </summary>
			[Description("Der DistrictPropertyStore wird nach Änderungen an der Referenz angepasst.")]
			SynchronizingDistrictData = 0x1,
            /// <summary>
            /// Ein Aggregat wird umgeschlüsselt, woraufhin diverse Daten angepasst werden müssen..
            /// </summary>
            [Description("Ein Aggregat wird umgeschlüsselt, woraufhin diverse Daten angepasst werden müssen..")]
			Umschluesselung = 0x2,

		}

		/// <summary>
		/// Only this assembly creates these arguments; the operation cannot change afterwards.
		/// </summary>
		internal AutoUpdateEventArgs(AutoUpdateEventArgs.Operationen op)
		{
			Operation = op;
		}


        public AutoUpdateEventArgs.Operationen Operation { get; private set; }
		#endregion


	}
}
