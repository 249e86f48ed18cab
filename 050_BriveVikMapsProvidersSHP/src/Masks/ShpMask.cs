/*
 * A data mask made from a geometry and a list of element keys, tied to the shape layer that
 * defined it by file name, layer name, a unique file name and the key column index. The
 * constructor copies these from the defining layer, while the fix methods fill in the unique file
 * name or key column index later, for masks read without them. IsCompatibleTo and
 * GetAlternativeMask use the stored identity to decide whether the mask applies to a given layer.
 * XML reading and writing persist the same four values as attributes ahead of the base-class
 * content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Data.Aggregation;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SHP.Masks
{
    /// <summary>
    /// Diese Maske beruht auf einer Geometrie, die zum Zeitpunkt der Maskengenerierung gefunden wurde.
    /// Das Problem an dieser Vorgehensweise ist, dass keine Verbindung zur Geometrieverbindung zeitlebens herstellbar ist.
    /// </summary>
    public class ShpMask : ElementFilterMask, IMaskInformation
    {
        /// <summary>
        /// Erstellt eine Datenmaske aus einer SHP-Anwendung heraus
        /// </summary>
        /// <param name="filter">ein Filter</param>
        /// <param name="mask">die Geometrie der Maske</param>
        /// <param name="definingLayer">Layer der SHP-Datei (wichtig für Masken ueber mehrere Layer)</param>
        public ShpMask(List<string> filter, PolyPolygonF mask, ShpLogicalLayer definingLayer)
        {
            // The key list is copied into an ArrayList and wrapped as a string-typed element
            // filter.
            ArrayList list = new ArrayList(filter);
            ElementFilter = new ListElementFilter2(list, typeof(string));
            Mask = mask;
            m_filename = definingLayer.OgrLayer.Dataset.Filename;
            m_layername = definingLayer.OgrLayer.Layername;
            m_uniqueFilename = definingLayer.UniqueConnectionString;
            m_nKeyColumnIndex = definingLayer.KeyColumnIndex;
            // The projection settings are cloned, so later changes to the layer's settings do not
            // reach the mask.
            ProjectionSettings = definingLayer.ProjectionSettings.CloneTyped();
        }

        public ShpMask()
        {
        }

        /// <summary>
        /// Projection settings are not copied here; only filename, unique file name, layer
        /// name and key column index are.
        /// </summary>
        protected override void CloneMembers(SimpleMask copySrc)
        {
            base.CloneMembers(copySrc);
            var shpcopy = (ShpMask)copySrc;
            m_filename = shpcopy.m_filename;
            m_layername = shpcopy.m_layername;
            m_uniqueFilename = shpcopy.m_uniqueFilename;
            m_nKeyColumnIndex = shpcopy.m_nKeyColumnIndex;
        }

        public string DefiningFileName
        {
            get
            {
                return m_filename;
            }
        }

        public string DefiningLayerName
        {
            get
            {
                return m_layername;
            }
        }

        public int DefiningKeyColumnIndex
        {
            get
            {
                return m_nKeyColumnIndex;
            }
        }

        /// <summary>
        /// Only a mask whose index is still the initial -1 (or any negative value) may be set;
        /// calling this on an already set index throws InvalidOperationException.
        /// </summary>
        internal void FixDefiningKeyColumnIndex(int n)
        {
            if (m_nKeyColumnIndex >= 0)
            {
                throw new InvalidOperationException();
            }
            m_nKeyColumnIndex = n;
        }

        /// <summary>
        /// Nothing changes if a unique file name is already known or the file name is empty.
        /// Otherwise the stored file is used if it exists, or else the suggested path, but only
        /// when it has the same bare file name and exists on disk.
        /// </summary>
        internal void FixUniqueFileName(string possibleNewName)
        {
            if (m_uniqueFilename != null)
            {
                return;
            }
            if (string.IsNullOrEmpty(m_filename))
            {
                return;
            }
            // For example, a stored path old\roads.shp that no longer exists and a suggestion
            // new\roads.shp that does exist take the unique name of new\roads.shp; a suggestion
            // new\streets.shp is ignored.
            var fn = m_filename;
            if (!File.Exists(fn))
            {
                if (
                    !string.IsNullOrEmpty(possibleNewName) &&
                    Path.GetFileName(fn) == Path.GetFileName(possibleNewName) &&
                    File.Exists(possibleNewName))
                {
                    m_uniqueFilename = LTXmlWriterHelper.GetUniqueFilename(possibleNewName);
                }
                return;
            }
            m_uniqueFilename = LTXmlWriterHelper.GetUniqueFilename(fn);
        }

        /// <summary>
        /// Compatible means same unique file name, same layer name and same key column index; a
        /// missing unique name on either side always gives false.
        /// </summary>
        public bool IsCompatibleTo(ShpLogicalLayer layer)
        {
            if (m_uniqueFilename == null || layer?.UniqueConnectionString == null)
            {
                return false;
            }
            if (string.Equals(m_uniqueFilename, layer.UniqueConnectionString))
            {
                if (string.Equals(layer.OgrLayer?.Layername, m_layername))
                {
                    return m_nKeyColumnIndex == layer.KeyColumnIndex;
                }
            }
            return false;
        }

        /// <summary>
        /// Filters merge only for masks from the same defining file and the same key column; the
        /// base class then applies its own conditions.
        /// </summary>
        protected override bool MayMergeFilter(IMask mask)
        {
            var sm = mask as ShpMask;
            if (sm == null || !m_filename.Equals(sm.DefiningFileName) || m_nKeyColumnIndex != sm.DefiningKeyColumnIndex)
            {
                return false;
            }
            return base.MayMergeFilter(mask);
        }

        /// <summary>
        /// The mask is returned unchanged for a compatible shape layer and null for any other
        /// layer.
        /// </summary>
        public override IMask? GetAlternativeMask(ILogicalLayer l)
        {
            if (!(l is ShpLogicalLayer sl) || !IsCompatibleTo(sl))
            {
                return null;
            }
            return this;
        }

        /// <summary>
        /// Each attribute falls back to the current field value when it is absent, so a reader
        /// missing KeyColumnIndex keeps -1; the base content is then read as child elements.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            var l = new LTXmlReaderHelper(reader);
            m_filename = l.GetAttribute("Filename", m_filename);
            m_layername = l.GetAttribute("Layername", m_layername);
            m_uniqueFilename = l.GetAttribute("UniqueFilename", m_uniqueFilename);
            m_nKeyColumnIndex = l.GetAttribute("KeyColumnIndex", m_nKeyColumnIndex);
            l.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Attributes are written in the same names that ReadXml expects, followed by the
        /// base-class content.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            var l = new LTXmlWriterHelper(writer);
            l.WriteAttributeString("Filename", m_filename);
            l.WriteAttributeString("Layername", m_layername);
            l.WriteAttributeString("UniqueFilename", m_uniqueFilename);
            l.WriteAttributeString("KeyColumnIndex", m_nKeyColumnIndex);
            l.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        /// Builds display strings for the mask: file name without extension, number of selected
        /// keys, feature count of the defining layer, the tag list, and a malfunction flag, which
        /// is always false.
        /// </summary>
        string IMaskInformation.GetInformationalProperties(MaskInformationTypes mit)
        {
            switch (mit)
            {
                case MaskInformationTypes.GeneratingFileName:
                    return Path.GetFileNameWithoutExtension(m_filename);
                case MaskInformationTypes.SelectedElements:
                    return ElementFilter.Count.ToString();
                case MaskInformationTypes.CoveredElements:
                    // The covered count comes from a layer in LayerPool under the combined
                    // file-and-layer name; when no such layer is found, "??" is shown.
                    var pfn = LayerPool.GetCombinedPseudoFileName(m_filename, m_layername);
                    var lp = LayerPool.Instance.GetMap(pfn)?.GetFeatureCount().ToString();
                    if(lp == null)
                        lp = "??";
                    return lp;
                case MaskInformationTypes.Tags:
                    var foo = new SeparatedList();
                    var text = foo.Calc(ElementFilter);
                    return text.ToString();
                case MaskInformationTypes.Malfunction:
                    return BriveVik.Common.TypeConverter.BoolDefaultTypeConverter.Instance.ConvertToString(false);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private string m_filename;
        private string m_layername;
        /// <summary>
        /// Die für uns eindeutige Dateiname
        /// </summary>
        private string m_uniqueFilename;
        /// <summary>
        /// -1 marks an index not yet known, which FixDefiningKeyColumnIndex relies on.
        /// </summary>
        private int m_nKeyColumnIndex = -1;
    }
}
