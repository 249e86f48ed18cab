/*
 * Script context for a map legend. It exposes the map behind the legend as Map and Karte and gives
 * the default header macro in the active language.
 */
using System;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using FI = System.Globalization.CultureInfo;

namespace BriveVik.Easymap.App.Scripting.WindowlessComponents.Special
{
    [DefaultResourceClass("BriveVik.Easymap.App.Scripting.WindowlessComponents.Special.Scripting_Special_Resources")]
    internal class GeographicLayerLegendScriptingContext : HeaderedGridScriptingContext
    {

        static GeographicLayerLegendScriptingContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(GeographicLayerLegendScriptingContext));
        }

        public GeographicLayerLegendScriptingContext(EMDocument doc, LegendComponent legende)
            : base(doc, legende)
        {
            // Map is set only when the legend exists and its provider is a GeographicArea.
            // Otherwise it stays null, which is why Dispose uses a null check.
            if (legende?.LegendProvider is GeographicArea gl)
                this.Map = new WindowlessComponentElementScriptingContext(this, gl);
        }

        [LTPropertyResAttribute("P_Map")]
        [System.ComponentModel.Category("_")]
        [Syntax("Karte")]
        [SyntaxEn("Map")]
        public WindowlessComponentElementScriptingContext Map { get; private set; }

        public WindowlessComponentElementScriptingContext Karte => this.Map;

        public override void Dispose()
        {
            base.Dispose();
            this.Map?.Dispose();
        }


        /// <summary>
        /// Returns the Karte or Map macro, matching the Syntax or SyntaxEn name for the current
        /// language.
        /// </summary>
        public static String GetDefaultHeaderMakroText()
        {
            if (SyntaxAttribute.GetLanguage() == Language.De)
                return "{Karte.Bezeichnung}";
            return "{Map.Caption}";
        }
    }
}
