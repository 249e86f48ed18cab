/*
 * Hands a data source to handlers and collects back the geographic structures they report as
 * available for it.
 */
using System.Collections.Generic;
using BriveVik.Data.Common;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Controls.Kopplung
{
    public class AvailableStructuresEventArgs
    {

        public AvailableStructuresEventArgs( object dataSource)
        {
            DataSource = dataSource;
        }

        public object DataSource { get; private set; }

        /// <summary>
        /// Stays null unless a handler assigns a list.
        /// </summary>
        public List<IGeographicStructure> AvailableStructures { get; set; }

    }
}
