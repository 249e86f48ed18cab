/*
 * Stores the options for a count-in calculation: a target component, a symbol analysis layer, a
 * key column tag and a visible-only flag. These options are persisted as XML attributes. ReadXml
 * stores only layer names. The getters then resolve each name in Document's node manager on first
 * read and cache the result, so Document must be set before either layer is read after
 * deserialization. Assigning a layer directly drops any pending name. WriteXml writes the resolved
 * layer's Name, so a name that matches no component is written as null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.CalculatedData.AnzahlInExpression
{
    public class AnzahlInSettings : System.Xml.Serialization.IXmlSerializable
    {
        #region Document

        [Browsable(false)]
        public Doc.EMDocument Document { get; set; }

        #endregion
        #region Layers auflisten

        /// <summary>
        /// Both lists are recomputed by AnzahlInExpression from the current Document on every read;
        /// nothing is cached here.
        /// </summary>
        public IEnumerable<SymbolAnalysisLayer> SymbolAnalysisLayers => AnzahlInExpression.GetSymbolLayers(Document);

        internal IEnumerable<WindowlessComponent> Targets => AnzahlInExpression.GetTargets(Document);

        /// <summary>
        /// Searches the whole node manager of Document by name. It returns null when no component
        /// has that name or when the match is not a WindowlessComponent. A null Document fails on
        /// the NodeManager access.
        /// </summary>
        internal WindowlessComponent FindLayerByName(string name)
        {
            return LTComponentHelper.FindComponentByName(Document.NodeManager, name) as WindowlessComponent;
        }

        /// <summary>
        /// Same lookup as FindLayerByName. A name that matches a component of another type also
        /// yields null.
        /// </summary>
        internal SymbolAnalysisLayer FindSymbolLayerByName(string name)
        {
            return LTComponentHelper.FindComponentByName(Document.NodeManager, name) as SymbolAnalysisLayer;
        }

        #endregion

        [Browsable(false)]
        public string KeyColumnTag { get; set; }

        /// <summary>
        /// The name holds what ReadXml found until the getter resolves it; the component field
        /// caches the result.
        /// </summary>
        string _TargetLayerName;
        WindowlessComponent _TargetLayer;
        /// <summary>
        /// Zähle die Treffer im Zielebene aus.
        /// </summary>
        public WindowlessComponent TargetLayer
        {
            get
            {
                if (_TargetLayer != null)
                {
                    return _TargetLayer;
                }
                // A failed lookup leaves the cache null and keeps the name. Every later read
                // therefore retries, and can succeed once a component with that name exists in the
                // document.
                if (!string.IsNullOrEmpty(_TargetLayerName))
                {
                    _TargetLayer = FindLayerByName(_TargetLayerName);
                }
                return _TargetLayer;
            }
            set
            {
                _TargetLayer = value;
                // The pending name is cleared so that assigning null really means no layer,
                // instead of falling back to a name read from XML.
                _TargetLayerName = null;
            }
        }

        string _SymbolAnalysisLayerName;
        SymbolAnalysisLayer _SymbolAnalysisLayer;
        /// <summary>
        /// Verwende diesen Filter.
        /// </summary>
        public SymbolAnalysisLayer SymbolAnalysisLayer
        {
            get
            {
                if (_SymbolAnalysisLayer != null)
                {
                    return _SymbolAnalysisLayer;
                }
                // Resolves and caches exactly like TargetLayer; a failed lookup is retried on the
                // next read.
                if (!string.IsNullOrEmpty(_SymbolAnalysisLayerName))
                {
                    _SymbolAnalysisLayer = FindSymbolLayerByName(_SymbolAnalysisLayerName);
                }
                return _SymbolAnalysisLayer;
            }
            set
            {
                _SymbolAnalysisLayer = value;
                _SymbolAnalysisLayerName = null;
            }
        }

        /// <summary>
        /// Zählen nur Datensätze, die im Zielebene auch gezeichnet werden.
        /// </summary>
        public bool CountVisiblesOnly { get; set; }

        #region ISerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The string fields pass their current values as the second argument, whereas
        /// CountVisiblesOnly passes a literal false. Cached layer objects are not cleared here, so
        /// names read only take effect while the matching layer field is still null.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            var xrh = new LTXmlReaderHelper(reader);

            _SymbolAnalysisLayerName = xrh.GetAttribute("SymbolAnalysisLayerName", _SymbolAnalysisLayerName);
            _TargetLayerName = xrh.GetAttribute("GeographicLayerName", _TargetLayerName);
            KeyColumnTag = xrh.GetAttribute("KeyColumnTag", KeyColumnTag);
            CountVisiblesOnly = xrh.GetAttribute("CountVisiblesOnly", false);

            xrh.ReadElements(null);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            var xwh = new LTXmlWriterHelper(writer);

            // Reading the layer properties here triggers the name lookup, so writing also needs
            // Document whenever a name is still pending. The target is written under
            // GeographicLayerName, the same attribute ReadXml reads it from.
            xwh.WriteAttributeString("SymbolAnalysisLayerName", SymbolAnalysisLayer != null ? SymbolAnalysisLayer.Name : null);
            xwh.WriteAttributeString("GeographicLayerName", TargetLayer != null ? TargetLayer.Name : null);
            xwh.WriteAttributeString("KeyColumnTag", KeyColumnTag);
            xwh.WriteAttributeString("CountVisiblesOnly", CountVisiblesOnly);
        }

        #endregion
    }
}
