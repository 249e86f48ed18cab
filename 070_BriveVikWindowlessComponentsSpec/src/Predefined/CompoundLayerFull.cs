/*
 * Groups geographic layers as child components and treats one of them, chosen by index, as the
 * main layer that stands for the group. The index is kept as a bare number; MainChild resolves it
 * against the current children on every read, so it can point past the end without error. Mask
 * mode and visibility are pushed down from the group to its members. XML persistence stores only
 * the index as an attribute and hands the rest to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Properties;

using Resources = BriveVik.WindowlessComponents.Special.Properties.Resources;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>
    /// Ebenengruppe: fasst mehrere geographische Ebenen zusammen. Eine Ebene der Gruppe ist die
    /// Hauptebene (<see cref="MainChild"/>), die für die Gruppe steht (Auswahl, Tabelle).
    /// </summary>
    [Ordereable, FixedLocation()]
    public class CompoundLayer : CompoundLayerBase, IIconProvider
    {
        /// <summary>
        /// Not bounded on assignment or when read from XML; out-of-range values surface as a null
        /// MainChild.
        /// </summary>
        private int m_mainChildIndex;
        private MaskMode m_maskMode;

        static CompoundLayer()
        {
            // Runs once per type before first use, so the property description provider knows this
            // type before any instance is inspected.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(CompoundLayer));
        }

        public CompoundLayer()
        {
            this.Caption = Resources.CompoundLayerLight_Objekt_Defname;
        }

        /// <summary>Index der Hauptebene in <see cref="WindowlessContainer.Childs"/>.</summary>
        public int MainChildIndex
        {
            get { return m_mainChildIndex; }
            set
            {
                // Skipping equal values keeps undo and redo free of empty PropertyChanged entries.
                if (m_mainChildIndex == value)
                    return;
                int old = m_mainChildIndex;
                m_mainChildIndex = value;
                this.RaisePropertyChanged(ChangeCategory.PropertyChanged, "MainChildIndex", old, value);
            }
        }

        /// <summary>Die Hauptebene der Gruppe oder null.</summary>
        public WindowlessComponent MainChild
        {
            get
            {
                // Example: with two children, index 1 gives the second child, while index 2 or -1
                // gives null.
                if (m_mainChildIndex < 0 || m_mainChildIndex >= this.Childs.Count)
                    return null;
                return this.Childs[m_mainChildIndex] as WindowlessComponent;
            }
        }

        /// <summary>Die geographischen Ebenen der Gruppe (direkte Mitglieder).</summary>
        public IEnumerable<GeographicLayer> GeographicLayers
        {
            get { return this.GetGeographicLayers(); }
        }

        /// <summary>Die logischen Ebenen der Mitglieder.</summary>
        public IEnumerable<ILogicalLayer> LogicalLayers
        {
            // Members without a logical layer are dropped rather than yielded as null.
            get { return this.GeographicLayers.Select(_gl => _gl.LogicalLayer).Where(_ll => _ll != null); }
        }

        /// <summary>Maskenmodus; wird an alle Mitglieder weitergegeben.</summary>
        public MaskMode MaskMode
        {
            get { return m_maskMode; }
            set
            {
                m_maskMode = value;
                // Only members present now are updated; layers added later keep their own mask
                // mode.
                foreach (GeographicLayer gl in this.GeographicLayers)
                    gl.MaskMode = value;
            }
        }

        /// <summary>Schaltet die Sichtbarkeit der Gruppe und aller Mitglieder.</summary>
        public void SetGroupVisibility(bool visible)
        {
            foreach (WindowlessComponent wc in this.Childs)
                wc.Visible = visible;
            this.Visible = visible;
        }

        /// <summary>Meldet eine von außen verursachte Änderung.</summary>
        public void RaiseChangedExternal(ChangeCategory category)
        {
            this.RaiseChanged(new LTComponentChangedEventArgs(category));
        }

        protected override string GetObjectDescription()
        {
            return "Ebenengruppe";
        }

        public virtual IImage GetIcon(IconProviderArgs args)
        {
            return CompoundLayerLight.GetStaticIcon(args);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Attributes must be read before ReadElements moves past the start tag; a missing
            // attribute yields 0. Setting the field directly raises no change event during
            // loading.
            m_mainChildIndex = helper.GetAttribute("MainChildIndex", 0);
            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // Invariant culture keeps the number identical across locales, so ReadXml parses it
            // back unchanged.
            helper.WriteAttributeString("MainChildIndex", m_mainChildIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
            helper.WriteBaseClass(base.WriteXml);
        }
    }
}
