/*
 * Moves the elements of one or more layers so that each one sits next to the element with the same
 * key in a chosen target layer. Candidate targets are sibling components that GetAreaLayerFor
 * resolves to the same area layer. On execution the command collects the source containers and can
 * ask for the target, anchor and distance through a wizard. It then walks every child, looks up
 * its partner by key in AttachToLayer, and sets the new location that Calc computes. All moves of
 * one run share a single undo container, and the status bar shows progress while they run.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Special.AutoPlacement;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Easymap.App.Doc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands
{
    [CommandOrdinal(51)]
    public class AttachPlacementCommand : Command
    {   
        public static string DefaultName
        {
            get { return "Layer.AttachPlacement"; }
        }
        /// <summary>
        /// Container whose children are moved; it is also the starting point for finding the area
        /// layer and the candidate targets.
        /// </summary>
        WindowlessComponent m_wc;
        EMDocument m_doc;

        /// <summary>
        /// The attribute matches the initializer. Calc tests Bottom before Top and Left before
        /// Right, so a combined value resolves to Bottom or Left.
        /// </summary>
        [System.ComponentModel.DefaultValue(AnchorStyles.Bottom)]
        public AnchorStyles AnchorStyle { get; set; } = AnchorStyles.Bottom;

        public AttachPlacementCommand(WindowlessComponent wc, EMDocument doc)
            : base(DefaultName, global::BriveVik.Easymap.App.ControlUI.CommonCommands.ControlUI_CommonCommands_Resources.ElementePlatzierenAnAnderenElementenAusrichten, true)
        {
            m_wc = wc;
            m_doc = doc;
        }

        /// <summary>
        /// Disabled when no sibling resolves to the same area layer, because there would be nothing
        /// to attach to; otherwise the base decides.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (LayersAvailable.Length == 0)
                    return false;
                return base.Enabled;
            }
        }

        /// <summary>
        /// When true, only selected elements take part, and only in a layer that is its control's
        /// selection target with a non-empty selection; otherwise every element counts.
        /// </summary>
        public bool RespectSelection { get; set; }
        /// <summary>
        /// Layer whose elements are looked up by key. Execution stops while it is null, and it must
        /// implement IVirtualChildProvidingLayer or the keyed GetChild throws.
        /// </summary>
        public WindowlessContainer AttachToLayer { get; set; }

        /// <summary>
        /// A symbol analysis layer yields the layer of its map-based analysis. A geographic layer
        /// with an area text logical layer yields the first sibling geographic layer whose area
        /// logical layer shares its physical layer. Anything else, including an area layer itself,
        /// gives null.
        /// </summary>
        public static GeographicLayer GetAreaLayerFor(WindowlessComponent wc)
        {
            var symLayer = wc as SymbolAnalysisLayer;
            if (symLayer !=null)
            {
                var anal = symLayer.Analyse as MapBasedAnalysis;
                if (anal != null)
                {
                    return anal.Layer;
                }
            }
            GeographicLayer geoLayer = wc as GeographicLayer;
            if (geoLayer != null && geoLayer.LogicalLayer is ILogicalAreatextLayer)
            {
                IPhysicalLayer phl = ((IGeographicStructure)geoLayer.LogicalLayer).PhysicalLayer;
                foreach (var child in geoLayer.Parent.Childs)
                {
                    var gl2 = child as GeographicLayer;
                    if (gl2 != null)
                    {
                        if (gl2.LogicalLayer is ILogicalAreaLayer)
                        {
                            IPhysicalLayer phl2 = ((IGeographicStructure)gl2.LogicalLayer).PhysicalLayer;
                            if (Object.Equals(phl, phl2))
                            {
                                return gl2;
                            }
                        }
                    }
                }
            }
            return null;
        }

        private GeographicLayer AreaLayer
        {
            get
            {
                return GetAreaLayerFor(m_wc);
            }
        }

        /// <summary>
        /// Lists the siblings of m_wc, excluding m_wc itself and deleted ones, whose area layer
        /// equals that of m_wc. The result is empty when m_wc has no area layer, and it is rebuilt
        /// on every access.
        /// </summary>
        WindowlessComponent[] LayersAvailable
        {
            get
            {
                GeographicLayer areaLayer = AreaLayer;
                List<WindowlessComponent> list = new List<WindowlessComponent>();
                if (areaLayer == null)
                    return list.ToArray();

                foreach (WindowlessComponent child in m_wc.Parent.Childs)
                {
                    if (child != m_wc && !child.Deleted)
                    {
                        var layer2 = GetAreaLayerFor(child);
                        if (Object.Equals(areaLayer, layer2))
                        {
                            list.Add(child);
                        }
                    }
                }

                return list.ToArray();
            }
        }

        /// <summary>
        /// Keeps the size of locOld and changes only X and Y against the bounds of the target. With
        /// Bottom, Y becomes the target's Top minus buffer; with Top, Y becomes its Bottom plus
        /// buffer; otherwise the box is centred. X follows the same pattern for Left and Right.
        /// </summary>
        ParallelogramF Calc(ParallelogramF locAttachTo, ParallelogramF locOld, AnchorStyles ast, float buffer)
        {
            // Y-Placing
            RectangleF fnew = locOld.Bounds;
            RectangleF fto = locAttachTo.Bounds;
            if ((ast & AnchorStyles.Bottom) == AnchorStyles.Bottom)
            {
                fnew.Y = fto.Top - buffer;
            }
            else if ((ast & AnchorStyles.Top) == AnchorStyles.Top)
            {
                fnew.Y = fto.Bottom + buffer;
            }
            else
            {
                // Centring example: a target centre Y of 30 and a height of 8 give Y = 30 - 4 =
                // 26.
                fnew.Y = fto.GetCenter().Y - fnew.Height / 2.0f;
            }

            // X-Placing
            if ((ast & AnchorStyles.Left) == AnchorStyles.Left)
            {
                fnew.X = fto.Left - buffer;
            }
            else if ((ast & AnchorStyles.Right) == AnchorStyles.Right)
            {
                fnew.X = fto.Right + buffer;
            }
            else
            {
                fnew.X = fto.GetCenter().X - fnew.Width / 2.0f;
            }

            return new ParallelogramF(fnew);
        }

        static IWindowlessComponent GetChild(WindowlessContainer wcon, int n)
        {

            var vcp = wcon as IVirtualChildProvidingLayer;
            if (vcp != null)
            {
                return vcp.GetVChild(n);
            }

            return wcon.Childs[n];
        }

        ParallelogramF GetCentralPoint(object key)
        {
            AutoPlacer ap = new AutoPlacer();
            WindowlessComponent wc = new WindowlessComponent();
            float sz = AreaLayer.Location.Width / 10000.0f;
            wc.Location = new ParallelogramF(new RectangleF(0, 0, sz, sz));
            IFreePlaceableInShape p = ((IGeographicStructure)AreaLayer.LogicalLayer).Elements[key] as IFreePlaceableInShape;
            ap.Components.Add(new PlacedObject(wc, p.AllowedPlacementShape));
            ap.DoPlacement();
            return wc.Location;
        }

        /// <summary>
        /// Keyed lookup used on the target layer; only virtual child providers support lookup by
        /// key.
        /// </summary>
        static IVirtualChild GetChild(WindowlessContainer wcon, object key)
        {
            var vcp = wcon as IVirtualChildProvidingLayer;
            if (vcp == null)
                throw new ArgumentException("wcon must implement IVirtualChildProvidingLayer");

            return vcp.GetVChild(key);
        }


        static int GetChildCount(WindowlessContainer wcon)
        {
            var vcp = wcon as IVirtualChildProvidingLayer;
            if (vcp != null)
                return vcp.VChildCount;

            return wcon.Childs.Count;
        }

        /// <summary>
        /// Gives the key that pairs an element with its partner: the element key of a map object
        /// wrapper, or, for a virtual symbol, the point analysis object ID at its index. Any other
        /// component gives null and is skipped.
        /// </summary>
        static object GetComponentKey(IWindowlessComponent wc)
        {
            MapObjectWrapper mow = wc as MapObjectWrapper;
            if (mow != null)
            {
                return mow.ElementKey;
            }

            VirtualSymbol vs = wc as VirtualSymbol;
            if (vs != null)
            {
                return vs.SymbolAnalysisLayer.PunktAnalyse.ObjectID(vs.Index);
            }

            return null;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            Visible = PlacementCommand.IsAvailableFor(m_wc);
        }

        /// <summary>
        /// Shows a one-page wizard prefilled with the current anchor and distance. It returns false
        /// without showing anything when no candidate remains, and also on cancel or when the
        /// selection is not exactly one layer. On success it writes the choices back to
        /// AttachToLayer, AnchorStyle and Buffer.
        /// </summary>
        bool AskPropertiesByUI(System.Windows.Forms.IWin32Window parentWindow, IEnumerable<WindowlessComponent> containersWithPlacedElements)
        {
            using (WizardDialog wizard = new WizardDialog())
            using (PageAttachPlacementSettings page = new PageAttachPlacementSettings())
            {
            wizard.SetHelpProvider("TextplatzierungAusrichten");

            // Behalte nur noch die auszurichtenden Layer in der Liste, wo über ein anderes Objekt ausgerichtet wird
            int ix = 0;
            foreach (WindowlessComponent wc in LayersAvailable)
            {
                if (!containersWithPlacedElements.Contains(wc))
                {
                    page.AddComponent(wc, ix == 0);
                    ix++;
                }
            }

            wizard.WizardMode = WizardModes.PreFillConfiguration;

            wizard.ConstantHeader = true;
            wizard.Caption = ControlUI_CommonCommands_Resources.ElementeAusrichten;
            wizard.Title = wizard.Caption;
            wizard.Description = ControlUI_CommonCommands_Resources.DescChooseLayer;
            wizard.CaptionXamlImageDefinition = ControlUI_CommonCommands_Resources.Elemente_ausrichten;

            wizard.ApplyPageCaption = false;
            wizard.ApplyPageDescription = false;
            wizard.ApplyPageImage = false;
            wizard.UsePageCaptionAsTitle = true;

            page.Multiselect = false;
            page.AnchorStyle = AnchorStyle;
            page.Buffer = Buffer;

            page.Size = page.PreferredSize;

            wizard.Pages.Add(page);
            // Checked after the page is added but before the dialog is shown, so an empty list
            // never opens the dialog.
            if (page.Items.Count == 0)
            {
                return false;
            }

            if (wizard.ShowDialog(parentWindow) != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            if (page.Selection.Count != 1)
            {
                return false;
            }

            // The selection is cast to WindowlessContainer because the keyed GetChild needs a
            // container.
            this.AttachToLayer = (WindowlessContainer)page.Selection[0];
            AnchorStyle = page.AnchorStyle;
            Buffer = page.Buffer;
            return true;
            }

        }


        /// <summary>
        /// Starts at the page's default distance of 0.1 mm, as AnchorStyle starts at Bottom.
        /// </summary>
        public MetricFloat Buffer { get; set; } = new MetricFloat(0.1f, MetricUnit.MM);
        /// <summary>
        /// In a multi-command context, every command adds its m_wc, but only the first consumer
        /// continues, so one pass covers all containers. The cast expects every command in the
        /// context to be an AttachPlacementCommand.
        /// </summary>
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            List<WindowlessComponent> wcs = new List<WindowlessComponent>();
            var multiCont = commandExecuteArgs.ExecutionContext as MultiCommandExecutionContext;
            if (multiCont != null)
            {
                // sonst gibt es zig-malige Dialoge
                foreach (var c in multiCont.Commands)
                {
                    AttachPlacementCommand apc = (AttachPlacementCommand)c;
                    wcs.Add(apc.m_wc);
                }
                if (!multiCont.IsFirstConsumer)
                    return;
            }
            else
            {
                wcs.Add(m_wc);
            }

            // Without UI, the preset AttachToLayer, AnchorStyle and Buffer are used as they are.
            if (commandExecuteArgs.AllowUI)
            {
                if (!AskPropertiesByUI(System.Windows.Forms.WinformsCommandExtensions.GetParentWindow(commandExecuteArgs), wcs))
                    return;
            }

            if (this.AttachToLayer == null)
                return;

            // Computed once: the target's selection filter applies only if the target is its
            // control's selection target and has selected objects.
            bool attachToSel = AttachToLayer == AttachToLayer.Control.SelectionTarget && AttachToLayer.Control.SelectedObjects.Count > 0;

            // Opened before the try so that the finally always pairs it with EndContainer, which
            // makes all moves one undo step.
            m_doc.UndoManager.BeginContainer(ControlUI_CommonCommands_Resources.UndoRelativePlatzierungVonObjekten);
            try
            {

            m_doc.MainForm.StatusBar.ProgressBarEnabled = true;

            // Progressbar
            int allcnt = 0;
            // The total is taken over all containers, and curcnt counts every child, including
            // skipped ones.
            foreach (WindowlessContainer cont in wcs)
            {
                allcnt += GetChildCount(cont);
            }
            int curcnt = 0;

            foreach (WindowlessContainer m_cont in wcs)
            {
                // The metric buffer is converted into each container's own coordinates.
                float d_buff = Buffer.GetDistanceInCoords(m_cont);
                bool contSel = m_cont == m_cont.Control.SelectionTarget && m_cont.Control.SelectedObjects.Count > 0;
                for (int n = 0; n < GetChildCount(m_cont); n++)
                {
                    curcnt++;
                    var wc = GetChild(m_cont, n);
                    if (wc == null)
                        continue;

                    var wci = wc as IWindowlessComponent;

                    if (RespectSelection)
                    {
                        if (contSel)
                        {
                            if (!wci.Selected)
                                continue;
                        }
                    }

                    if (!wci.EffectiveVisible)
                        continue;

                    object key = GetComponentKey(wc);
                    if (key == null)
                        continue;

                    // Elements without a partner of the same key in the target stay where they
                    // are.
                    var otherElement = GetChild(AttachToLayer, key);
                    if (otherElement == null)
                        continue;

                    if (RespectSelection)
                    {
                        if (attachToSel)
                        {
                            if (!otherElement.Selected)
                                continue;
                        }
                    }

                    if (!otherElement.EffectiveVisible)
                        continue;

                    ParallelogramF g = otherElement.Location;

                    ParallelogramF g2 = Calc(g, wci.Location, AnchorStyle, d_buff);
                    // EndInit is in finally so that the BeginInit pair is closed even if the
                    // Location setter throws.
                    wci.BeginInit();
                    try
                    {
                        wci.Location = g2;
                    }
                    finally
                    {
                        wci.EndInit();
                    }
                    // Integer percentage: with 3 of 8 children done, 300 / 8 = 37.
                    m_doc.MainForm.StatusBar.SetProgress((curcnt * 100) / allcnt);
                }
                m_cont.Invalidate();
            }

            }
            finally
            {
            // Runs even when a move throws, closing the undo container and hiding the progress
            // bar.
            m_doc.UndoManager.EndContainer();

            m_doc.MainForm.StatusBar.ProgressBarEnabled = false;
            }
        }
    }
}
