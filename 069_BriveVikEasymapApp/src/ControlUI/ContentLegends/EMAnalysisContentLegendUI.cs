/*
 * Controls an analysis legend shown as a content legend. Bind wires the bound
 * EMAnalysisLegendComponent: an optional automatic builder chooser, the entry connector's document
 * and legend, a Changed subscription that renames the legend when its provider changes, and its
 * builder's zoom scale mode. Dispose removes the subscription and disposes the chooser and the
 * connector. The static DrawHighlightedRegion answers the connector's highlight requests.
 */
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendProviders;
using BriveVik.Maps.Analysis.LegendComponents.LegendProviders.SpecialProviders;
using BriveVik.Common.ComponentModel;
using System.Diagnostics;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.ControlUI.CommonCommands.LegendComponentCommands;
using BriveVik.Easymap.App.Kopplung.Legenden;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;

namespace BriveVik.Easymap.App.ControlUI.ContentLegends
{
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    [DebuggerDisplay("{ToString()} Typ={GetType()}")]
    public class EMAnalysisContentLegendUI : EMAnalysisLegendUI
    {
        /// <summary>
        /// Created only when the legend asks for automatic builder choice; otherwise it stays null.
        /// </summary>
        LegendBuilderAutoChooser _legendBuilderAutoChooser;

        EntryToProviderConnector EntryToProviderConnector { get; set; } = new EntryToProviderConnector();

        public EMAnalysisContentLegendUI()
        {
            this.EntryToProviderConnector.DrawHighlightedRegion += DrawHighlightedRegion;
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the handler that Bind attached, reaching the legend through the currently
            // bound Control.
            EMAnalysisLegendComponent legendComponent = (EMAnalysisLegendComponent)Control;
            if (legendComponent != null)
            {
                legendComponent.Changed -= Legende_Changed;
            }
            if (_legendBuilderAutoChooser != null)
            {
                _legendBuilderAutoChooser.Dispose();
                _legendBuilderAutoChooser = null;
            }
            this.EntryToProviderConnector?.Dispose();

            base.Dispose(disposing);
        }

        public override void Bind(ILTComponent o)
        {
            base.Bind(o);
            // A null o skips all wiring after the base Bind has run.
            EMAnalysisLegendComponent legendComponent = (EMAnalysisLegendComponent)o;
            if (legendComponent != null)
            {
                if (legendComponent.AutoChooseLegendBuilder)
                {
                    _legendBuilderAutoChooser = new LegendBuilderAutoChooser();
                    _legendBuilderAutoChooser.AnalysisLegendComponent = legendComponent;
                    _legendBuilderAutoChooser.Document = Document;
                }

                this.EntryToProviderConnector.Document = Document;
                this.EntryToProviderConnector.Legende = legendComponent;

                legendComponent.Changed += Legende_Changed;
                UpdateCaption();
                UpdateZoomDependentScaleMode(legendComponent);
            }
        }

        /// <summary>
        /// Only a property change named LegendProvider triggers a rename; other changes are
        /// ignored.
        /// </summary>
        private void Legende_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (e.Category.HasFlag(ChangeCategory.PropertyChanged))
            {
                LTComponentPropertyChangedEventArgs propEvent = e as LTComponentPropertyChangedEventArgs;
                if (propEvent != null)
                {
                    if (propEvent.PropertyName == "LegendProvider")
                    {
                        UpdateCaption();
                    }
                }
            }
        }

        protected override bool AllowSetAutoLegend()
        {
            return true;
        }

        /// <summary>
        /// Multi-line and entry list builders get a fill in the text colour at alpha 64, grown by a
        /// tenth of the region height, so a height of 20 grows by 2. Other builders get a 70
        /// percent hatch at alpha 192 and an outline in the inverted text colour, so 10,20,30
        /// becomes 245,235,225.
        /// </summary>
        public static void DrawHighlightedRegion(object sender, DrawHighlightedRegionEventArgs e)
        {
            var l = ((EntryToProviderConnector)sender).Legende;
            // Without a legend the event returns unhandled.
            if (l == null)
            {
                return;
            }
            Color c = l.TextColor;
            if (l.LegendBuilder is MultiLineLegendBuilder || l.LegendBuilder is LegendEntryListBuilder)
            {
                using (SolidBrush b = new SolidBrush(Color.FromArgb(64, c)))
                {
                    ParallelogramF p = e.Region.Inflate(e.Region.Height * 0.1f);
                    e.Graphics.Fill(p, b);
                }
            }
            else
            {
                using (HatchBrush b = new HatchBrush(HatchStyle.Percent70, Color.FromArgb(192, c), Color.Transparent))
                {
                    e.Graphics.Fill(e.Region, b);
                }
                using (Pen p = new Pen(Color.FromArgb(
                    255 - c.R, 255 - c.G, 255 - c.B)))
                {
                    e.Graphics.Draw(e.Region, p);
                }
            }
            // Set after either drawing path, so the event is reported as handled.
            e.Handled = true;
        }

        /// <summary>
        /// Only a BaseAnalysisLegendBuilder is switched to UseCurrentSize; a null legend or any
        /// other builder is left alone.
        /// </summary>
        public static void UpdateZoomDependentScaleMode(LegendComponent legendComponent)
        {
            var builder = legendComponent?.LegendBuilder as Maps.Analysis.LegendComponents.LegendBuilders.BaseAnalysisLegendBuilder;
            if (builder != null)
            {
                builder.ZoomDependentScaleMode = ZoomDependentScaleModes.UseCurrentSize;
            }
        }

        /// <summary>
        /// Returns early for a missing, disposed or provider-less legend. Otherwise it formats the
        /// caption from a resource around the provider's caption, inside its own undo container
        /// when an undo manager exists, and closes that container in finally.
        /// </summary>
        private void UpdateCaption()
        {
            EMAnalysisLegendComponent legendComponent = (EMAnalysisLegendComponent)Control;
            if (legendComponent == null || legendComponent.IsDisposed || legendComponent.LegendProvider == null)
                return;

            if (Document?.UndoManager != null)
                Document.UndoManager.BeginContainer("$Auto-Umbenennen der Legende im Steuerungsfenster");
            try
            {
                legendComponent.Caption = string.Format(
                    ContentLegends_Resources.Fmt_ContentLegendCaption,
                    legendComponent.LegendProvider.Caption);
            }
            finally
            {
                if (Document?.UndoManager != null)
                    Document.UndoManager.EndContainer();
            }
        }
    }

}
