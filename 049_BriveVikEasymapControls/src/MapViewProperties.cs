/*
 * Property store for map view settings that is set to ignore object creation errors; its
 * constructor is internal to the assembly.
 */
using System.Drawing.Printing;
using System.Xml.Serialization;
using BriveVik.Common.Collections;
using BriveVik.Common.Undo;
using BriveVik.WindowlessComponents.Special;

namespace BriveVik.Easymap.Controls
{
    public class MapViewProperties : PropertyStore
    {
        internal MapViewProperties()
            : base()
        {
            this.IgnoreObjectCreationErrors = true;
        }
    }
}
