/*
 * Legend UI tied to a geographic area: it offers every GeographicArea node in the document as a
 * possible master, binds through the property named "GeographicArea" and supplies a
 * legend-specific header scripting context.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.Scripting.WindowlessComponents.Special;
using BriveVik.Easymap.App;
using System.Collections.Generic;
using BriveVik.Data.Common.Scripting;
using System.Linq;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class GeographicLayerLegendUI : BaseMapLegendUI
	{
	    protected internal override IEnumerable<ILTComponent> GetMasterEnumerator()
		{
            return Document.NodeManager.FindByType<GeographicArea>(false).Cast<ILTComponent>();
        }

        protected override string BindToPropertyName
        {
            get
            {
                return "GeographicArea";
            }
        }

        /// <summary>
        /// Built for the current document and the Legende legend.
        /// </summary>
        protected override IScriptingContext CreateHeaderScriptingContext()
        {
            return new GeographicLayerLegendScriptingContext(Document, Legende);
        }
    }
}
