/*
 * Specialises the map legend UI for area legends. Its candidate legend providers are narrowed to
 * windowless components that sit on a geographic layer whose logical layer is colored. Header
 * scripting uses an area-specific scripting context. Both overrides are reached through the base
 * class's Bind logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents.Internal;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;
using BriveVik.WindowlessComponents.Special.Scripting;
using WindowlessComponent = BriveVik.WindowlessComponents.WindowlessComponent;
using Predefined = BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
    [BoundProperty("ControlName",BindingType.forceDeletion)]
    public class AreaLegendUI:BaseMapLegendUI {

        protected internal override IEnumerable<ILTComponent> GetMasterEnumerator() {
            // Null-safe: a missing layer or a missing logical layer yields false rather than
            // throwing.
            Func<Predefined.GeographicLayer,bool> canUseGL=_gl => _gl?.LogicalLayer is IColoredLayer;
            // Accepts a component only if it resolves to a geographic layer, is not the main child
            // of a compound layer, and that layer's logical layer implements IColoredLayer.
            Func<WindowlessComponent,bool> check=_c => {
                var glParent=_c.ToGeographicLayer();
                return ((glParent!=null)&&!_c.IsCompoundMainChildLayer()&&canUseGL(glParent));
            };
            // ToArray takes a snapshot of the document nodes when called, so later node changes do
            // not alter the returned sequence.
            var comps=Document.NodeManager.FindByType<WindowlessComponent>().Where(check).ToArray();
            return comps;
        }

        /// <summary>
        /// Used for both header and default scripting, since the base class routes both through
        /// this virtual method.
        /// </summary>
        protected override BriveVik.Data.Common.Scripting.IScriptingContext CreateHeaderScriptingContext() {
            return new Easymap.App.Scripting.WindowlessComponents.Special.AreaLegendScriptingContext(Document,Legende);
        }
    }

}
