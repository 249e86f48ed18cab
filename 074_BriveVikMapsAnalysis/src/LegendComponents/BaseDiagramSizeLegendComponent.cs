/*
 * Abstract legend that shows sample diagram sizes in a single grid cell (column 0, row 0) holding
 * a DiagramSizes child. The three sample values, min, mid and max, either come from the subclass
 * through GetSampleValues or are entered by hand, depending on LegendSampleValueMode. They are
 * copied into the child's SampleSizes, and any value equal to NoValue is left out. Several setters
 * store their value and call InsertChildElements, which rebuilds the cell unless PreventRebuild is
 * set. ReadXml sets PreventRebuild so that restoring properties does not trigger repeated
 * rebuilds.
 */
using BriveVik.Charts;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using System.Collections;
using System.ComponentModel;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using System.Xml;
using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.LegendComponents
{
    [BriveVik.Common.Hierarchy.HideChildNodes]
    [DefaultResourceClass(typeof(BaseDiagramSizeLegendComponent_Resources))]
    public abstract class BaseDiagramSizeLegendComponent : BaseLegendComponent, IIconProvider
    {
        /// <summary>
        /// The only grid row; the constructor adds it together with gcSample, and ReadXml rebinds
        /// gcSample to the restored column 0.
        /// </summary>
        private readonly GridRow grSample = new GridRow();

        private GridColumn gcSample = new GridColumn();

        protected const int COL_CHARTSAMPLE = 0;

        #region Analysenenwerte
        private IEnumerable m_daten;
        private bool m_bShowBeschriftungNull;
        private string m_labelSuffix = "";
        private Brush m_neutralBrush = DiagramLegendDefaults.DefaultNeutralBrush;
        private Brush m_defBrush = null;

        /// <summary>
        /// Sentinel for an absent sample value: with min 10, mid NoValue and max 50, only the two
        /// sizes 10 and 50 are shown.
        /// </summary>
        public const double NoValue = double.MaxValue;
        private double m_minVal;
        private double m_midVal;
        private double m_maxVal;

        /// <summary>
        /// Set once min, mid and max have been computed from analysis data, so that manual mode can
        /// keep them as its starting values.
        /// </summary>
        protected bool m_bMinMaxCalculated = false;
        private LegendSampleValueModes m_legendSampleValueMode = LegendSampleValueModesExtensions.DefaultMode;
        #endregion

        static BaseDiagramSizeLegendComponent()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseDiagramSizeLegendComponent));
        }

        public BaseDiagramSizeLegendComponent()
        {
            Columns.Add(gcSample);
            gcSample.HorizontalAlign = GridCellAlignment.Center;

            Rows.Add(grSample);
            grSample.VerticalAlign = GridCellAlignment.Center;
        }

        public IEnumerable Daten
        {
            get { return m_daten; }
            // Assigning data always rebuilds, with no equality check, so assigning the same
            // collection again still rebuilds.
            set
            {
                m_daten = value;
                InsertChildElements();
            }
        }

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [LTPropertyRes("NulllinieBeschriften")]
        public bool ShowBeschriftungNull
        {
            get { return m_bShowBeschriftungNull; }
            set
            {
                // The Equals guard skips notification and rebuild for an unchanged value; the old
                // value is passed before the field is updated.
                if (Equals(ShowBeschriftungNull, value))
                    return;
                RaisePropertyChanged("ShowBeschriftungNull", ShowBeschriftungNull, value);
                m_bShowBeschriftungNull = value;
                InsertChildElements();
            }
        }

        [LTPropertyRes("Einheit")]
        public string LabelSuffix
        {
            get { return m_labelSuffix; }
            set
            {
                if (Equals(LabelSuffix, value))
                    return;
                RaisePropertyChanged("LabelSuffix", LabelSuffix, value);
                m_labelSuffix = value;
                InsertChildElements();
            }
        }

        [BriveVik.Common.PropertyGrid.CategoryRes("Darstellung")]
        [LTPropertyRes("Symbolfuellung")]
        [Editor(typeof(BrushEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public Brush NeutralBrush
        {
            get { return m_neutralBrush; }
            set
            {
                if (Equals(NeutralBrush, value))
                    return;
                RaisePropertyChanged("NeutralBrush", NeutralBrush, value);
                m_neutralBrush = value;
                // The brush is pushed straight into the existing child and repainted, without
                // rebuilding the cell.
                if (DiagramSizesComponent != null)
                    DiagramSizesComponent.Brush = value;
                Invalidate();
            }
        }

        public Brush DefaultBrush
        {
            get { return m_defBrush; }
            set
            {
                // Compared on the field and stored without a change notification, unlike the other
                // setters.
                if (Equals(m_defBrush, value))
                    return;
                m_defBrush = value;
                InsertChildElements();
            }
        }

        [BriveVik.Common.PropertyGrid.CategoryRes("Inhalt")]
        [LTPropertyRes("Beispielwerte")]
        [TypeConverter(typeof(LegendSampleValueModesReadOnlyConverter))]
        [Editor(typeof(LegendSampleValueModesEditor), typeof(LTTypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public LegendSampleValueModes LegendSampleValueMode
        {
            get
            {
                return this.m_legendSampleValueMode;
            }
            set
            {
                if (this.m_legendSampleValueMode == value)
                    return;
                this.m_legendSampleValueMode = value;
                // Values are recomputed when they were never calculated or when the new mode is
                // automatic. Switching to manual after a calculation keeps the computed values as
                // a starting point for editing.
                if (!this.m_bMinMaxCalculated || !this.m_legendSampleValueMode.IsManual())
                    this.InitMinMidMaxFromAnalysisData();
                this.InsertChildElements();
            }
        }

        /// <summary>
        /// Drives the Condition on MinVal, MidVal and MaxVal, so they are shown only in manual
        /// mode.
        /// </summary>
        private bool ShowSampleValues
        {
            get
            {
                return this.m_legendSampleValueMode.IsManual();
            }
        }

        [LTPropertyRes("Wert1", Condition = "ShowSampleValues")]
        public double MinVal
        {
            get { return m_minVal; }
            set
            {
                if (Equals(MinVal, value))
                    return;
                RaisePropertyChanged("MinVal", MinVal, value);
                m_minVal = value;
                // The new value is pushed into the existing child before the cell is rebuilt.
                UpdateSampleSizes();
                InsertChildElements();
            }
        }
        [LTPropertyRes("Wert2", Condition = "ShowSampleValues")]
        public double MidVal
        {
            get { return m_midVal; }
            set
            {
                if (Equals(MidVal, value))
                    return;
                RaisePropertyChanged("MidVal", MidVal, value);
                m_midVal = value;
                UpdateSampleSizes();
                InsertChildElements();
            }
        }
        [LTPropertyRes("Wert3", Condition = "ShowSampleValues")]
        public double MaxVal
        {
            get { return m_maxVal; }
            set
            {
                if (Equals(MaxVal, value))
                    return;
                RaisePropertyChanged("MaxVal", MaxVal, value);

                m_maxVal = value;
                UpdateSampleSizes();
                InsertChildElements();
            }
        }

        /// <summary>
        /// Only automatic modes mark the values stale; manually entered values are kept.
        /// </summary>
        protected void InvalidateMinMaxValues()
        {
            if (!this.m_legendSampleValueMode.IsManual())
                this.m_bMinMaxCalculated = false;
        }


        protected void InitMinMidMaxFromAnalysisData()
        {
            // The out arguments write straight into the fields. On failure they are replaced by 0,
            // 0.5 and 1 and the calculated flag keeps its previous value; only success sets it.
            if (!this.GetSampleValues(out this.m_minVal, out this.m_midVal, out this.m_maxVal))
            {
                this.m_minVal = 0.0;
                this.m_midVal = 0.5;
                this.m_maxVal = 1.0;
            }
            else
                this.m_bMinMaxCalculated = true;
        }

        /// <summary>
        /// Subclasses supply the three sample values and return false when their data cannot
        /// provide them.
        /// </summary>
        protected abstract bool GetSampleValues(
          out double d1,
          out double d2,
          out double d3);

        /// <summary>
        /// Rebuilds the child's list from scratch in min, mid, max order, cast to float; without a
        /// DiagramSizes child nothing happens.
        /// </summary>
        private void UpdateSampleSizes()
        {
            DiagramSizes diagramSizesComponent = this.DiagramSizesComponent;
            if (diagramSizesComponent == null)
                return;
            diagramSizesComponent.SampleSizes.Clear();
            diagramSizesComponent.ShowBeschriftungNull = this.ShowBeschriftungNull;
            if (this.m_minVal != NoValue)
                diagramSizesComponent.SampleSizes.Add((float)this.m_minVal);
            if (this.m_midVal != NoValue)
                diagramSizesComponent.SampleSizes.Add((float)this.m_midVal);
            if (this.m_maxVal == NoValue)
                return;
            diagramSizesComponent.SampleSizes.Add((float)this.m_maxVal);
        }

        /// <summary>
        /// Linear scan of Childs for the first DiagramSizes child, redone on each access; null when
        /// there is none.
        /// </summary>
        private DiagramSizes DiagramSizesComponent
        {
            get
            {
                foreach (WindowlessComponent windowlessComponent in this.Childs)
                {
                    if (windowlessComponent is DiagramSizes)
                        return windowlessComponent as DiagramSizes;
                }
                return null;
            }
        }

        protected abstract BriveVik.Charts.IMultiChart MultiChart { get; }

        /// <summary>
        /// Font and text colour are forwarded to the child before the base applies its own styling.
        /// </summary>
        protected override void ApplyTextStyle()
        {
            DiagramSizes diagramSizesComponent = this.DiagramSizesComponent;
            if (diagramSizesComponent != null)
            {
                diagramSizesComponent.Font = this.Font;
                diagramSizesComponent.TextColor = this.TextColor;
            }
            base.ApplyTextStyle();
        }

        protected override bool ShouldApplyInnerBordersStyleTo(WindowlessComponent wc)
        {
            return false;
        }

        protected void InsertChartSizeBox(int spalte, int zeile)
        {
            for (int zeile1 = zeile; zeile1 < zeile; ++zeile1)
                RemoveSubItem(spalte, zeile1);
            bool bOwned;
            DiagramSizes diagramSizes = GetSubItem<DiagramSizes>(spalte,zeile, out bOwned);
            // The as cast gives the child a null chart when MultiChart is not a BaseOneDimChart.
            diagramSizes.Chart = MultiChart as BaseOneDimChart;
            UpdateSampleSizes();
            diagramSizes.LabelSuffix = LabelSuffix;
            diagramSizes.Brush = NeutralBrush;
            diagramSizes.ObjNonlinearSizeLogic = this as INonlinearGraphicScaleDependentSizeLogic;
            diagramSizes.NonlinearGraphicScaleSizingBehaviour = this.GetNonlinearGraphicScaleSizingBehaviour();

            // A newly owned child also gets a transparent zero-width border and this legend's font
            // and colour; otherwise those settings are left as they are.
            if (bOwned)
            {
                diagramSizes.Border = new Pen(Color.Transparent, 0);
                diagramSizes.Font = Font;
                diagramSizes.TextColor = TextColor;
            }
            SetChild(spalte, zeile, diagramSizes);
            GetChild(spalte, zeile);
        }

        public override string LegendGenericName
        {
            get
            {
                return BaseDiagramSizeLegendComponent_Resources.Diagrammgroessenlegende;
            }
        }

        public BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
        {
            return StaticIcons.GetDiagrammgroessenlegendeIcon(args); 
        }

        #region Implementation of IXmlSerializable
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xw = new LTXmlWriterHelper(writer);
            // Attributes are written before the base element and the brush element; ReadXml reads
            // them in the same order.
            xw.WriteAttributeString("ShowBeschriftungNull", ShowBeschriftungNull);
            xw.WriteAttributeString("LabelSuffix", LabelSuffix);
            xw.WriteEnumValue("LegendSampleValueMode", this.LegendSampleValueMode);
            xw.WriteAttributeString("MinVal", m_minVal);
            xw.WriteAttributeString("MidVal", m_midVal);
            xw.WriteAttributeString("MaxVal", m_maxVal);
            xw.WriteAttributeString("MinMaxCalculated", m_bMinMaxCalculated);
            xw.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
            xw.Write("NeutralBrush", NeutralBrush);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);
            // Suppresses InsertChildElements while ShowBeschriftungNull and LabelSuffix are
            // assigned through their setters, which still raise change notifications.
            PreventRebuild = true;
            
            ShowBeschriftungNull = xr.GetAttribute("ShowBeschriftungNull", ShowBeschriftungNull);
            LabelSuffix = xr.GetAttribute("LabelSuffix", LabelSuffix);
            // Read into the field, bypassing the setter's recalculation; a missing attribute means
            // Manual.
            m_legendSampleValueMode = xr.GetEnumValue("LegendSampleValueMode", LegendSampleValueModes.Manual);
            m_minVal = xr.GetAttribute("MinVal", m_minVal);
            m_midVal = xr.GetAttribute("MidVal", m_midVal);
            m_maxVal = xr.GetAttribute("MaxVal", m_maxVal);
            m_bMinMaxCalculated = xr.GetAttribute("MinMaxCalculated", m_bMinMaxCalculated);
            // The brush is applied through a callback that assigns NeutralBrush, which also pushes
            // it into the child.
            xr.ReadDelayed("NeutralBrush", af => NeutralBrush = af);
            xr.ReadElements(new XmlReaderDelegate(base.ReadXml));
            // Rebinds the field to the column restored by the base, so it refers to the grid's
            // actual column.
            this.gcSample = this.Columns[0];
            // The child's sample sizes are refreshed from the restored values while rebuilds are
            // still suppressed.
            UpdateSampleSizes();
            PreventRebuild = false;
        }
        #endregion

        #region Implementation of IChildElementInsertable

        public void Refresh()
        {
            InsertChildElements();
        }
        protected override bool PreventRebuild
        {
            get { return base.PreventRebuild; }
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
        /// Does nothing under PreventRebuild; otherwise BeginInit and EndInit wrap the fill of cell
        /// 0,0, followed by a base rebuild.
        /// </summary>
        protected void InsertChildElements()
        {
            if (PreventRebuild)
                return;
            this.BeginInit();

            InsertChartSizeBox(0, 0);
            EndInit();
            base.Rebuild();
        }
        #endregion
    
        protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
        {
            // GetLTPropertyKey messages are not passed on to children, so property-key lookups
            // stop at this component.
            if (e.MessageType == MessageTypes.GetLTPropertyKey)
                return false;
            return base.InternalShouldGetAtProcessChilds(e);
        }

        private void eh(Brush af)
        {
            // Goes through the NeutralBrush setter, so an equal brush is ignored and a new one
            // reaches the child and triggers a repaint.
            NeutralBrush = af;
        }
    }
}
