/*
 * Caches the physical maps opened for each connection string, so repeated lookups during mapping
 * reuse them instead of opening them again.
 */
using BriveVik.Maps.Providers;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.WindowlessComponents;
using System;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal
{
    /// <summary>
    /// Key-Value-basierter Speicher von öffneten Karten für Wiederverwendung,
    /// um bessere Performance bei vieln Zugriffen beim Mapping zu erreichen.
    /// </summary>
    internal class OpenedMapCache
    {
        public OpenedMapCache(IServiceProvider serviceProvider)
        {
            this._serviceProvider = serviceProvider;
        }

        public IPhysicalMap[] GetPhysicalMaps(string connectionString)
        {
            // The dictionary is created on the first lookup.
            if (this._physicalMaps == null)
            {
                this._physicalMaps = new Dictionary<string, IPhysicalMap[]>();
            }

            // On a miss the maps are opened once and stored, so later calls with the same string
            // return the same array. A null key makes the dictionary throw ArgumentNullException.
            if (!this._physicalMaps.TryGetValue(connectionString, out var physicalMaps))
            {
                physicalMaps = Helper.GetPhysicalMaps(connectionString, this._serviceProvider).ToArray();
                this._physicalMaps.Add(connectionString, physicalMaps);
            }

            return physicalMaps;
        }

        private IServiceProvider _serviceProvider;
        private Dictionary<string, IPhysicalMap[]> _physicalMaps;
    }


}
