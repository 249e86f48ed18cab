/*
 * Holds default map view flags in one shared, replaceable instance: multi pick starts off, while
 * zoom and pan modes start on.
 */
using System;
using BriveVik.Common.CommandSupport;
using System.Xml.Serialization;
using BriveVik.Easymap.Controls.MapView_;

namespace BriveVik.Easymap.Controls
{
    public class MapViewDefaults
    {
        public static MapViewDefaults Current = new MapViewDefaults();

        public Boolean PersistentPickMulti = false;
        public Boolean PersistentZoomMode = true;
        public Boolean PersistentPanMode = true;
    }
}
