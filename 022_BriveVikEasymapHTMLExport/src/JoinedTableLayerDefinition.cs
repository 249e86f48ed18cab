/*
 * A layer definition that adds no members; its constructor just passes the parent design on to
 * LayerDefinition.
 */
using BriveVik.Common.Serialization;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.HTMLExport
{
    public class JoinedTableLayerDefinition : LayerDefinition
    {
        public JoinedTableLayerDefinition(HTMLExportDesign parent) : base(parent)
        {

        }
    }
}
