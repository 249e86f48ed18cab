/*
 * Hosts a one-cell windowless grid whose only child is a BostonGridMatrix, and feeds the matrix a
 * classification description taken from the assigned analysis. Setting Analyse wires a
 * ComponentLegendConnector whose change event rebuilds the grid. When
 * IgnoreAnalyseChangeIfInvisible is set and the control is hidden, the change is only flagged, and
 * VisibleChanged replays it later. Mouse positions are mapped through the matrix's inverse
 * composite transform to the cell under the pointer, which drives the tooltip and a brush editor
 * that recolours the matching common class. The control's fore colour, and the font of the nearest
 * control up the parent chain that has a non-default one, are pushed into the grid.
 */
using BriveVik.Classify;
using BriveVik.Classify.WinForms;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Theming;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.TypeEditors.Forms;
using BriveVik.WindowlessComponents;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using IWerteklasseEntryContextProvider = BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.IWerteklasseEntryContextProvider;
using GraphicsUnit = System.Drawing.GraphicsUnit;
using Size = System.Drawing.Size;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
#nullable enable

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Displays a matrix with boston grid symbols for the two user-editable value classifications from <see cref="Analyse"/> 
    /// </summary>
    public class Edit2dGrid : WindowlessHostControl, ISupportInitialize, IWerteklasseEntryContextProvider
    {
        #region Fields

        /// <summary>
        /// Taken from the grid's cell (0,0) in the constructor. The description, box label and
        /// flags exposed by the properties below are forwarded to it.
        /// </summary>
        private BostonGridMatrix m_bgm;
        /// <summary>
        /// Single-cell container added to Root. Layout, theming and rebuilds all go through it
        /// rather than through the matrix directly.
        /// </summary>
        private Grid m_grid;

        /// <summary>
        /// One tooltip for the whole control. Its text is swapped per hovered cell in the
        /// mouse-move handler, and it is disposed in Dispose.
        /// </summary>
        private ToolTip m_tooltip = new ToolTip();

        /// <summary>
        /// Font last pushed into the grid theme. UpdateFont compares against it, so repeated
        /// layouts don't reapply an identical theme.
        /// </summary>
        private System.Drawing.Font? _lastFont;

        /// <summary>
        /// If true, changes of the analysis are deferred while this control is invisible.
        /// </summary>
        public bool IgnoreAnalyseChangeIfInvisible;

        /// <summary>
        /// Set when a description change arrives while the control is hidden and deferral is
        /// enabled. UpdateAnalyse clears it.
        /// </summary>
        protected bool m_bPendingAnalyseChange;

        private System.ComponentModel.IContainer? components;
        #endregion

        #region Ctor
        static Edit2dGrid()
        {
        }

        /// <summary>
        /// Inits component
        /// </summary>
        public Edit2dGrid()
        {
            // Runs first because it sets the autoscale mode and hooks the mouse handlers used
            // below.
            InitializeComponent();

            m_tooltip.SetToolTip(this, MapbasedLegendComponents_Resources.BostonGridTableau);
            m_tooltip.ShowAlways = true;

            // The grid is sized to one row and one column before the matrix is requested from cell
            // (0,0).
            m_grid = new Grid();
            m_grid.EnsureColumnCount(1);
            m_grid.EnsureRowCount(1);

            m_grid.ResizeBehaviour = ResizeBehaviours.AlignToParent;
            m_grid.UseAutomaticInnerBorders = false;
            m_grid.Border = BriveVik.Drawing.Pens.Transparent;
            Root.AddChild(m_grid, Root.Location.CloneTyped());

            bool autoCreated;
            m_bgm = m_grid.GetSubItem<BostonGridMatrix>(0, 0, out autoCreated);
            // The matrix asks this control for scripting contexts through the explicit interface
            // method at the end of the class.
            m_bgm.WerteklasseEntryContextProvider = this;
            m_bgm.Border = BriveVik.Drawing.Pens.Transparent;

            m_grid.SetChild(
                0,
                0,
                m_bgm);

            m_grid.Rebuild();

            m_grid.TextColor = ForeColor.FromGDI();

            // The mouse handlers depend on the matrix being hosted, because they use its inverse
            // composite transform.
            TraceHelper.Assert(
                (m_bgm.Control != null) &&
                (m_bgm.CompositeTransform != null),
                false);

            // Replays a description change that was deferred while the control was hidden.
            VisibleChanged += this.Edit2dGrid_VisibleChanged;
        }
        #endregion 

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Until the matrix is hosted, a fixed 100x100 request is answered instead of
            // measuring.
            if ((m_bgm?.Control) == null)
            {
                return this.CalcPreferredSizeFixed(new Size(100, 100), proposedSize);
            }

            // Layout runs first so the matrix's root bounds reflect the current grid before they
            // are read.
            m_grid.PerformLayout();

            var bgmSize = m_bgm.RootLocation.Bounds.Size.ToGDI();
            // The result never falls below 100x100 times the autoscale factor; for example, a
            // factor of 1.5 gives a 150x150 floor.
            bgmSize = bgmSize.Max(new System.Drawing.SizeF(100, 100).Scale(this.GetAutoScaleFactor()));

			// Proposed sizes of 2000 or more in either direction are ignored; smaller ones can
			// only enlarge the result. For example, a 180x120 matrix with a 300x200 proposal
			// returns 300x200.
			if ((proposedSize.Width < 2000) && (proposedSize.Height < 2000))
            {
                bgmSize = bgmSize.Max(proposedSize);
            }

            return Size.Ceiling(bgmSize);
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);

            // The check covers a call that arrives before the constructor has assigned the grid.
            if ((m_grid != null))
            {
                m_grid.TextColor = ForeColor.FromGDI();
            }
        }

        #region Properties

        /// <summary>
        /// Minimum size of this control
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                // The fixed 320x320 is passed through CalcMinimumSizeFixed, which adapts it to
                // this control.
                return this.CalcMinimumSizeFixed(new Size(320, 320));
            }
        }

        /// <summary>
        /// Sets and gets the font of this control
        /// </summary>
        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                base.Font = value;
                // Re-resolves the effective font; UpdateFont returns early if it has not changed.
                UpdateFont();
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // The font is re-resolved on every layout, so a font change on a parent also reaches
            // the grid.
            UpdateFont();

            if (m_grid != null)
            {
                // The grid follows the root's origin on each layout, in its own size, and the
                // views are reset afterwards: the root then fits it into the control keeping its
                // proportions. Its viewport is the matrix, so the root's whole location stretched
                // the matrix and its labels to the control's shape.
                var location = m_grid.Location.CloneTyped();
                location.Origin = Root.Location.Origin;
                m_grid.Location = location;
            }

            ((BriveVik.WindowlessComponents.WindowlessComponent)Root)?.PerformLayout();
            ((WindowlessZoomableContainer)m_grid)?.ResetView();
            ((WindowlessZoomableContainer)Root)?.ResetView();
        }

        private void UpdateFont()
        {
            var ctrl = (Control)this;

            // Climbs the parent chain while the font equals DefaultFont. It stops at the first
            // control with its own font, or at the topmost parent.
            while ((ctrl.Parent != null) && (ctrl.Font == DefaultFont))
            {
                ctrl = ctrl.Parent;
            }

            System.Drawing.Font? gdiFont = null;
            // If even the topmost parent uses DefaultFont, gdiFont stays null and nothing is
            // applied.
            if ((ctrl != null) && (ctrl.Font != DefaultFont))
            {
                gdiFont = ctrl?.Font;
            }

            if ((gdiFont != null) && (gdiFont.Unit == GraphicsUnit.World))
            {
                // A World-unit font is rebuilt in Pixel units with the same numeric size; for
                // example, 12 World becomes 12 Pixel.
                gdiFont = new System.Drawing.Font(gdiFont.FontFamily, gdiFont.Size, gdiFont.Style, GraphicsUnit.Pixel);
            }

            //  Prevent unecessary work (related to font, that is)
            if (object.Equals(_lastFont, gdiFont) || (gdiFont == null))
            {
                return;
            }

            // Recorded before theming, so the next layout with the same font skips the work.
            _lastFont = gdiFont;

            if (m_bgm != null)
            {
                var args = new ThemingArgs();
                // NoneScaled metrics apply the font size as given, without further scaling.
                args.ThemingMetrics = ThemingMetrics.NoneScaled;
                args.Settings.SetFont(gdiFont.FromGDI());
                m_grid.ApplyTheme(args);
            }
        }

        /// <summary>
        /// If true, the base value range will be scaled to 100. Else, the values will be used directly.
        /// </summary>
        public bool UseScaledFields
        {
            get
            {
                return m_bgm.UseScaledFields;
            }

            set
            {
                m_bgm.UseScaledFields = value;
            }
        }

        /// <summary>
        /// If not empty, each boston grid box is preceeded by this label
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string BelegungLabel
        {
            get
            {
                return m_bgm.BoxLabel;
            }

            set
            {
                m_bgm.BoxLabel = value;
            }
        }

        /// <summary>
        /// If true, only values that ocur in a bounding box will be visualized.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowNonemptyOnly
        {
            get
            {
                return m_bgm.ShowNonemptyOnly;
            }

            set
            {
                m_bgm.ShowNonemptyOnly = value;
            }
        }

        private BostonGridFlaechenfaerbung m_analyse;
        /// <summary>
        /// <see cref="BostonGridFlaechenfaerbung"/> to use for this component. Must not be null
        /// when used.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BostonGridFlaechenfaerbung Analyse
        {
            get
            {
                return m_analyse;
            }

            set
            {
                // The handler is detached from the previous connector first, so the old analysis
                // can no longer trigger rebuilds.
                if (LegendDescriptionSource != null)
                {
                    LegendDescriptionSource.LegendDescriptionChanged -=
                        LegendDescriptionSource_LegendDescriptionChanged;
                    LegendDescriptionSource = null;
                }

                m_analyse = value;
                // A new connector is created even for a null analysis. In that case GetDescription
                // returns null only if the connector reports itself not Ready.
                LegendDescriptionSource = CreateConnector();
                LegendDescriptionSource.LegendDescriptionChanged +=
                    LegendDescriptionSource_LegendDescriptionChanged;

                // The description is applied immediately instead of waiting for the connector's
                // first change event.
                m_bgm.KlassifizierungDescription = GetDescription();
                m_grid.Rebuild();
                SetDirty();
            }
        }

        private ComponentLegendConnector? LegendDescriptionSource { get; set; }

        private ComponentLegendConnector CreateConnector()
        {
            var result = new ComponentLegendConnector();
            // The connector is bound to Feature1 of the analysis.
            result.EditedFeature = EditedFeature.Feature1;
            result.Provider = m_analyse;

            return result;
        }

        private ClassificationDescription? GetDescription()
        {
            // Returns null while there is no connector or it is not Ready; the matrix then
            // receives a null description.
            if (LegendDescriptionSource?.Ready ?? false)
            {
                // Requests nominal classes, the feature mapping and class instances. The `as` cast
                // gives null if another description type comes back.
                return
                    LegendDescriptionSource.GetLegendDescription(
                        new LegendDescriptionArgs(
                            LegendDescriptionRequirements.Nominal |
                            LegendDescriptionRequirements.FeatureMapping |
                            LegendDescriptionRequirements.ClassInstances,
                            true))
                        as ClassificationDescription;
            }

            return null;
        }
        #endregion

        #region Methods

        private void UpdateAnalyse()
        {
            m_bgm.KlassifizierungDescription = GetDescription();
            m_grid.Rebuild();

            SetDirty();
            // Cleared only after the rebuild, so a deferred change is replayed at most once per
            // show.
            m_bPendingAnalyseChange = false;
        }

        private void LegendDescriptionSource_LegendDescriptionChanged(
            object sender,
            LegendDescriptionChangedArgs e)
        {
            // Applies the change at once unless deferral is enabled and the control is hidden.
            if (IgnoreAnalyseChangeIfInvisible == false || Visible)
            {
                UpdateAnalyse();
            }
            else
            {
                m_bPendingAnalyseChange = true;
            }
        }

        private void Edit2dGrid_VisibleChanged(object sender, EventArgs e)
        {
            // Acts only when the control becomes visible and a change is pending; hiding the
            // control does nothing here.
            if (this.Visible == true && m_bPendingAnalyseChange)
            {
                UpdateAnalyse();
            }
        }

        private void Edit2dGrid_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            BriveVik.Drawing.PointF pt = new BriveVik.Drawing.PointF(e.X, e.Y);
            // Converts the control's pixel position into matrix coordinates for hit testing.
            var ptT = pt.TransformPoint(m_bgm.InverseCompositeTransform);
            int idx = m_bgm.GetCommonIndex(ptT);
            // Indices outside the common class list are ignored. With 9 classes, only 0 through 8
            // open the editor, so a miss such as -1 does not.
            if ((idx < 0) || (idx >= m_analyse.KlassifizierungCommon.Klassen.Count))
            {
                return;
            }

            var wk = m_analyse.KlassifizierungCommon[idx];

            using var pdlg = new BrushEditForm();
            // The editor opens with the class's current brush.
            pdlg.Pinsel = wk.farbe;

            if (pdlg.ShowDialog(this) == DialogResult.Cancel)
            {
                return;
            }

            // The brush is stored only when the dialog is not cancelled, and the colour is then
            // flagged as explicitly set.
            wk.farbe = pdlg.Pinsel;
            wk.FarbeExplizit = true;
        }

        private void Edit2dGrid_MouseMove(object sender, MouseEventArgs e)
        {
            BriveVik.Drawing.PointF pt = new BriveVik.Drawing.PointF(e.X, e.Y);
            pt = pt.TransformPoint(m_bgm.InverseCompositeTransform);
            string tt = m_bgm.GetTooltip(pt);

            // The tooltip text is reset only when it changes, so it is not reassigned on every
            // mouse movement.
            if (m_tooltip.GetToolTip(this) != tt)
            {
                m_tooltip.SetToolTip(this, tt);
            }
        }
        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Begins the initialization of the matrix
        /// </summary>
        public override void BeginInit()
        {
            // Initialization is forwarded to the matrix alone; the host itself does no batching.
            m_bgm.BeginInit();
        }

        /// <summary>
        /// Ends the initialization of the matrix
        /// </summary>
        public override void EndInit()
        {
            // Matches BeginInit and ends the matrix's initialization batch.
            m_bgm.EndInit();
        }
        #endregion

        #region IWerteklasseEntryContextProvider Members

        IScriptingContextProvider IWerteklasseEntryContextProvider.GetWerteklasseEntryContextProvider(ILegendDescription description, ILegendListEntry entry)
        {
            // Each call yields a provider whose factory builds a new context around the given
            // entry, passing null for the other two arguments.
            return new DefaultScriptingContextProvider(
                    () => new WerteklasseEntryContext(entry, null, null));
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The tooltip is created in a field initializer rather than through components, so
                // it is disposed separately here.
                m_tooltip.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Edit2dGrid";
            this.MouseDoubleClick +=
                new System.Windows.Forms.MouseEventHandler(this.Edit2dGrid_MouseDoubleClick);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Edit2dGrid_MouseMove);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
