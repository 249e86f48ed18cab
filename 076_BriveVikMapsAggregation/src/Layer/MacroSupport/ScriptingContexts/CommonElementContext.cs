/*
 * Gives scripts the key and name of one element of either kind of structure layer. Name first asks
 * an aggregation structure for the element's name, then a point structure's element data, and
 * otherwise falls back to the key as text. Dispose clears the element, after which Key is null and
 * Name is empty.
 */
using System;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Layer.MacroSupport.ScriptingContexts
{
    /// <summary>
    /// Skriptkontext eines Elements (Distrikt oder Punkt) eines Strukturlayers: Schlüssel und Name des Elements.
    /// </summary>
    public class CommonElementContext : DefaultScriptingContext
    {
        /// <summary>
        /// The constructor rejects null, so the properties see a null element only after Dispose.
        /// </summary>
        public CommonElementContext(ILayerElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            Element = element;
        }

        protected ILayerElement Element { get; private set; }

        public object Schluessel
        {
            get { return Element == null ? null : Element.Key; }
        }

        /// <summary>
        /// English alias of Schluessel.
        /// </summary>
        public object Key
        {
            get { return Schluessel; }
        }

        public string Name
        {
            // The layer type decides the source of the name. For example, on a point layer where
            // element 7 has no name, the result is "7".
            get
            {
                if (Element == null)
                    return string.Empty;
                var al = Element.Layer as AggregationBaseLayer;
                if (al != null && al.Structure != null)
                    return al.Structure.GetAggregateName(Element.Key);
                var pl = Element.Layer as PointStructureLogicalLayer;
                if (pl != null && pl.PointStructure != null)
                {
                    var ed = pl.PointStructure.GetElementData(pl.PointStructure.KeyToIndex(Element.Key));
                    if (ed != null && !string.IsNullOrEmpty(ed.Name))
                        return ed.Name;
                }
                // This fallback covers layers of neither type, a missing structure, and a point
                // with no data or an empty name.
                return Convert.ToString(Element.Key);
            }
        }

        public override void Dispose()
        {
            // Cleared before the base cleanup, so later reads return null or empty values.
            Element = null;
            base.Dispose();
        }
    }
}
