/*
 * Scripting contexts that expose shape-file layers and their elements to scripts and property
 * grids. Each static constructor registers its type with LtPropertySpecTypeDescriptionProvider so
 * that the attribute-described properties become visible. The element contexts read their key and
 * name through MacroSupport.ResolveSingleTag, so they give the same values as the key and label
 * macros. The polygon context adds the area.
 */
using System;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Providers.SHP.Element;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.MacroSupport;

namespace BriveVik.Maps.Providers.SHP.MacroSupport.ScriptingContexts
{
    internal class ShpLogicalLayerContext : LogicalLayerScriptingContext
    {
        /// <summary>
        /// A static constructor runs once, before the first instance is created or a static member
        /// is used, so registration happens before any grid inspects the type.
        /// </summary>
        static ShpLogicalLayerContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ShpLogicalLayerContext));
        }

        /// <summary>
        /// Null is rejected here and the layer is stored in a typed property that subclasses can
        /// read.
        /// </summary>
        public ShpLogicalLayerContext(ShpLogicalLayer layer) : base(layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException();
            }
            ShpLogicalLayer = layer;
        }

        /// <summary>
        ///     Gets or set der ShpLogischenLayer
        /// </summary>
        protected ShpLogicalLayer ShpLogicalLayer { get; set; }
    }

    [DefaultResourceClass(typeof(MacroSupport_Resources))]
    internal class ShpElementContext : LayerElementScriptingContext
    {
        static ShpElementContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ShpElementContext));
        }

        public ShpElementContext(ILayerElement element) : base(element)
        {
            if (element == null)
            {
                throw new ArgumentNullException();
            }
            ShpElement = element;
        }

        protected ILayerElement ShpElement { get; set; }

        /// <summary>
        /// Elements that are not a BaseElement have no FID to resolve and give null. The layer is
        /// cast directly, so an element whose layer is not a ShpLogicalLayer throws
        /// InvalidCastException.
        /// </summary>
        private object GetByMacroSupport(string macroName)
        {
            if (ShpElement is not BaseElement be)
            {
                return null;
            }
            return
                MacroSupport.ResolveSingleTag((ShpLogicalLayer)ShpElement.Layer, be.FID,
                                              macroName);
        }

        /// <summary>
        /// Resolves the key macro for the element; null when the macro yields no value.
        /// </summary>
        [CategoryThis]
        [LTPropertyRes("P_Key")]
        [Syntax("Nummer")]
        [SyntaxEn("Key")]
        public string Nummer => GetByMacroSupport(MacroSupport.MacroSchluessel)?.ToString();

        /// <summary>
        /// English alias returning the same value as Nummer.
        /// </summary>
        public string Key => Nummer;

        /// <summary>
        /// Resolves the label macro, which reads the name column of a matching text layer, or the
        /// key column when there is none.
        /// </summary>
        [CategoryThis]
        [LTPropertyRes("P_Name")]
        [Syntax("Name")]
        [SyntaxEn("Name")]
        public string Name => GetByMacroSupport(MacroSupport.MacroBeschriftung)?.ToString();
    }

    [DefaultResourceClass(typeof(MacroSupport_Resources))]
    internal class ShpPolylineElementContext : ShpElementContext
    {
        static ShpPolylineElementContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ShpPolylineElementContext));
        }

        public ShpPolylineElementContext(PolylineElement element) : base(element)
        {
        }

        private PolylineElement PolylineElement => Element as PolylineElement;
    }

    [DefaultResourceClass(typeof(MacroSupport_Resources))]
    internal class ShpPolygonalElementContext : ShpElementContext
    {
        static ShpPolygonalElementContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ShpPolygonalElementContext));
        }

        public ShpPolygonalElementContext(PolygonalElement element) : base(element)
        {
        }

        private PolygonalElement PolygonalElement => Element as PolygonalElement;

        [CategoryThis]
        [LTPropertyRes("P_Area")]
        [Syntax("Flaeche")]
        [SyntaxEn("Area")]
        public double Flaeche => PolygonalElement?.Area ?? 0;

        public double Area => Flaeche;
    }
}
