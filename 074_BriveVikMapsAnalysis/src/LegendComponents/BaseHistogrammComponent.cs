/*
 * Shows a histogram as a legend: a grid with one column and one row whose single cell (0,0) holds
 * a HistogrammElement built from the data and classification given to this component. Every
 * display setting (bar padding, label interval, orientation, unclassified-class mode) is stored
 * here first and then copied onto that child element. So `InsertChildElements` can recreate the
 * child at any time and it picks up the current state. Changes to Daten or Klassifizierung
 * recreate the child. Changes to the settings update an existing child in place and then rebuild.
 * XML reading holds off rebuilds until all attributes and the base grid are read.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.LegendComponents
{
    [HideChildNodes]
    [DefaultResourceClass(typeof(BaseHistorgrammComponent_Resources))]
    public abstract class BaseHistogrammComponent : BaseLegendComponent, IIconProvider
    {
        /// <summary>
        /// Registers this type with the property spec descriptor provider, so the `LTPropertyRes`
        /// and `TypeConverter` attributes on the properties below take effect.
        /// </summary>
        static BaseHistogrammComponent()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseHistogrammComponent));
        }

        /// <summary>
        /// Index of the grid column that holds the histogram. `ReadXml` uses it to find the sample
        /// column again after the base grid has been read.
        /// </summary>
        protected const int COL_CHARTSAMPLE = 0;

        private System.Collections.IEnumerable m_daten;
        private Klassifizierung m_klassifizierung;
        /// <summary>
        /// Defaults that are copied onto each new histogram: bar padding on, a label interval of 20
        /// and vertical orientation.
        /// </summary>
        private bool m_bBarPadding = true;
        private uint m_nIntervall = 20;
        private Orientation m_orientation = Orientation.Vertical;
        private ShowRestklasseModes m_showRestklasseMode;

        /// <summary>
        /// The single column and row added in the constructor make up cell (0,0), where
        /// `InsertChildElements` puts the histogram.
        /// </summary>
        private GridColumn gcSample = new GridColumn();
        private GridRow grSample = new GridRow();

        public BaseHistogrammComponent()
        {
            Columns.Add(gcSample);
            gcSample.HorizontalAlign = GridCellAlignment.Center;

            Rows.Add(grSample);
            grSample.VerticalAlign = GridCellAlignment.Center;
        }

        public System.Collections.IEnumerable Daten
        {
            get { return m_daten; }
            // No equality check: every assignment, even of the same sequence, recreates the
            // histogram cell and rebuilds.
            set
            {
                m_daten = value;
                InsertChildElements();
            }
        }

        protected Klassifizierung Klassifizierung
        {
            get { return m_klassifizierung; }
            set
            {
                m_klassifizierung = value;
                InsertChildElements();
            }
        }

        [LTPropertyRes("Balkenabstand")]
        [TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolDefaultTypeConverter))]
        public bool BarPadding
        {
            get { return m_bBarPadding; }
            // The property-changed event gets the old and the new value before the field changes.
            // An existing histogram child is updated in place, and Rebuild then refreshes the
            // layout. The same pattern holds for Intervall, Orientation and ShowRestklasse.
            set
            {
                if (Equals(BarPadding, value))
                {
                    return;
                }

                RaisePropertyChanged("BarPadding", BarPadding, value);
                m_bBarPadding = value;
                if (Histogramm != null)
                {
                    Histogramm.BarPadding = value;
                }
                Rebuild();
            }
        }

        [LTPropertyRes("Beschriftungsintervall")]
        public uint Intervall
        {
            get { return m_nIntervall; }
            set
            {
                if (Equals(Intervall, value))
                {
                    return;
                }

                RaisePropertyChanged("Intervall", Intervall, value);
                m_nIntervall = value;
                if (Histogramm != null)
                {
                    Histogramm.Intervall = value;
                }
                Rebuild();
            }
        }

        public uint Lines
        {
            // Creates the histogram child first if none exists yet, so reading Lines can trigger
            // InsertChildElements and a rebuild. It returns 0 only if there is still no child
            // afterwards.
            get
            {
                HistogrammElement histogramm = Histogramm;
                if (histogramm == null)
                {
                    InsertChildElements();
                }
                histogramm = Histogramm;
                if (histogramm != null)
                {
                    return histogramm.Lines;
                }
                return 0;
            }
            // Lines is never stored. It is reached by scaling Intervall by the inverse of the
            // wanted ratio. Nothing happens if the value is unchanged or the current line count is
            // 0, which also avoids dividing by zero.
            set
            {
                if (Equals(this.Lines, value))
                {
                    return;
                }

                var aktLinien = this.Lines;
                if (aktLinien == 0)
                {
                    return;
                }
                // Example with 10 current lines and Intervall 20: a value of 20 gives a ratio of
                // 2, so verh2 = 0.5 and Intervall becomes 10. A value of 5 gives 0.5, so verh2 is
                // rounded to 2 and Intervall becomes 40.
                var verh = ((float)value) / aktLinien;
                if (verh > 1)
                {
                    verh = (float)System.Math.Round(verh);
                }
                var verh2 = 1f / verh;
                if (verh < 1)
                {
                    verh2 = (float)System.Math.Round(verh2);
                }
                // The float product is truncated on the cast to uint. The Intervall setter then
                // raises its own change event and rebuilds.
                this.Intervall = (uint)(this.Intervall * verh2);
            }
        }

        [LTPropertyRes("Orientierung")]
        [TypeConverter(typeof(BriveVik.Common.TypeConverter.OrientationTypeTypeConverter))]
        public Orientation Orientation
        {
            get { return m_orientation; }
            set
            {
                if (Equals(Orientation, value))
                {
                    return;
                }

                RaisePropertyChanged("Orientation", Orientation, value);
                m_orientation = value;
                if (Histogramm != null)
                {
                    Histogramm.Orientation = value;
                }
                Rebuild();
            }
        }

        [LTPropertyRes("AnzeigeNichtKlassifizierte")]
        [TypeConverter(typeof(ShowRestklasseModesConverter))]
        public ShowRestklasseModes ShowRestklasse
        {
            get { return m_showRestklasseMode; }
            set
            {
                if (Equals(ShowRestklasse, value))
                {
                    return;
                }

                RaisePropertyChanged("ShowRestklasse", ShowRestklasse, value);
                m_showRestklasseMode = value;
                if (Histogramm != null)
                {
                    Histogramm.ShowRestklasse = value;
                }
                Rebuild();
            }
        }

        /// <summary>
        /// Linear scan that returns the first child of type HistogrammElement, or null if none has
        /// been inserted yet.
        /// </summary>
        private HistogrammElement Histogramm
        {
            get
            {
                foreach (var wc in Childs)
                {
                    if (wc is HistogrammElement)
                    {
                        return wc as HistogrammElement;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Keeps the histogram's labels in the legend's font and text color before the base class
        /// styles the rest of the grid.
        /// </summary>
        protected override void ApplyTextStyle()
        {
            HistogrammElement histogramm = Histogramm;
            if (histogramm != null)
            {
                histogramm.Font = Font;
                histogramm.ForeColor = TextColor;
            }
            base.ApplyTextStyle();
        }

        protected override bool ShouldApplyInnerBordersStyleTo(BriveVik.WindowlessComponents.WindowlessComponent wc)
        {
            if (!base.ShouldApplyInnerBordersStyleTo(wc))
            {
                return false;
            }
            // The histogram never gets the inner border style, whatever the base class decides for
            // other children.
            if (wc is HistogrammElement)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the histogram in the given cell, or a new one, and copies every current setting
        /// onto it. A new element, flagged by bInitialize, also gets a transparent zero-width
        /// border and the legend font. Those two are not reset on later calls.
        /// </summary>
        protected void InsertHistogrammElement(int spalte, int zeile)
        {
            for (int i = zeile; i < zeile; i++)
            {
                RemoveSubItem(spalte, i);
            }
            HistogrammElement histogramm = GetSubItem<HistogrammElement>(spalte, zeile, out bool bInitialize);
            histogramm.Klassifizierung = Klassifizierung;
            histogramm.Daten = Daten;
            histogramm.BarPadding = BarPadding;
            histogramm.Intervall = Intervall;
            histogramm.Orientation = Orientation;
            histogramm.ShowRestklasse = ShowRestklasse;
            // Bar lines use the inner border pen color. This runs after `ApplyTextStyle`, so it
            // replaces the ForeColor that method set.
            histogramm.ForeColor = m_penInnerBorders.Color;
            if (bInitialize)
            {
                histogramm.Border = new BriveVik.Drawing.Pen(BriveVik.Drawing.Color.Transparent, 0);
                histogramm.Font = Font;
            }
            SetChild(spalte, zeile, histogramm);
            GetChild(spalte, zeile);
        }

        public override string LegendGenericName
        {
            get { return BaseHistorgrammComponent_Resources.Histogramm; }
        }

        public BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
        {
            return StaticIcons.GetHistogrammIcon(args);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
            xml.WriteAttributeString("BarPadding", BarPadding);
            xml.WriteAttributeString("Intervall", Intervall);
            xml.WriteEnumValue("ShowRestklasseMode", ShowRestklasse);
            xml.WriteEnumValue("Orientation", Orientation);
            xml.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
            // Suppresses the rebuild that each property setter below would trigger, until
            // everything is read.
            PreventRebuild = true;
#pragma warning disable 618
            BarPadding = xml.GetAttribute("BarPadding", BarPadding);
            Intervall = xml.GetAttribute("Intervall", Intervall);
            // The boolean attribute gives a first value. The enum attribute read next receives
            // that value as its default, so it wins when it is present.
            ShowRestklasse = (xml.GetAttribute("ShowRestklasseNew", false)
                                  ? ShowRestklasseModes.Visible
                                  : ShowRestklasseModes.Hidden);
#pragma warning restore 618
            ShowRestklasse = xml.GetEnumValue("ShowRestklasseMode", ShowRestklasse);
            Orientation = xml.GetEnumValue<Orientation>("Orientation");
            xml.ReadElements(base.ReadXml);
            // Points the field at the column now in `Columns` after the base grid has been read,
            // instead of the one made in the constructor.
            gcSample = Columns[COL_CHARTSAMPLE];
            PreventRebuild = false;
        }

        public void Refresh()
        {
            InsertChildElements();
        }

        protected override bool PreventRebuild
        {
            get
            {
                return base.PreventRebuild;
            }
        }

        protected override void BeforeInsertChilds()
        {
            base.BeforeInsertChilds();
        }

        protected override void AfterInsertChilds()
        {
            base.AfterInsertChilds();
        }

        /// <summary>
        /// Rebuilds the histogram in cell (0,0) between BeginInit and EndInit, then rebuilds the
        /// legend layout. Refresh and the Daten, Klassifizierung and Lines members all go through
        /// here.
        /// </summary>
        protected void InsertChildElements()
        {
            BeginInit();
            InsertHistogrammElement(0, 0);
            EndInit();
            Rebuild();
        }

        protected override bool InternalShouldGetAtProcessChilds(BriveVik.WindowlessComponents.GetAtEventArgs e)
        {
            // For tooltip click-bubbling messages the children are not searched, so the hit stays
            // on this legend and does not reach the histogram element.
            if (e.MessageType == BriveVik.WindowlessComponents.MessageTypes.GetBubbleMouseClickForTooltip)
            {
                return false;
            }
            return base.InternalShouldGetAtProcessChilds(e);
        }
    }
}
