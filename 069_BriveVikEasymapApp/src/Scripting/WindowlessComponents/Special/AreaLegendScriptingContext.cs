/*
 * Script context for an area legend. Besides the grid header and sheet from the base, it offers
 * the geographic layer of the legend's provider as Layer, also reachable as Ebene. It also
 * supplies the default header macro text.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;
using System;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents.Special
{
    [DefaultResourceClass("BriveVik.Easymap.App.Scripting.WindowlessComponents.Special.Scripting_Special_Resources")]
    internal class AreaLegendScriptingContext : HeaderedGridScriptingContext
    {

        static AreaLegendScriptingContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AreaLegendScriptingContext));
        }

        public AreaLegendScriptingContext(EMDocument doc, LegendComponent legende)
            : base(doc, legende)
        {
            // The Layer context is built even when the provider is missing and gl is null.
            var gl = legende.LegendProvider?.ToGeographicLayer();
            this.Layer = new WindowlessComponentElementScriptingContext(this, gl);
        }

        [LTPropertyResAttribute("P_Ebene")]
        [System.ComponentModel.Category("_")]
        [Syntax("Ebene")]
        [SyntaxEn("Layer")]
        public WindowlessComponentElementScriptingContext Layer { get; private set; }

        public WindowlessComponentElementScriptingContext Ebene => this.Layer;

        public override void Dispose()
        {
            base.Dispose();
            this.Layer.Dispose();
        }

        /// <summary>
        /// The German and English macros match the Syntax and SyntaxEn names of Layer, so the macro
        /// names the property in the active language.
        /// </summary>
        public static String GetDefaultHeaderMakroText()
        {
            if (SyntaxAttribute.GetLanguage() == Language.De)
                return "{Ebene.Bezeichnung}";
            return "{Layer.Caption}";
        }
    }
}
