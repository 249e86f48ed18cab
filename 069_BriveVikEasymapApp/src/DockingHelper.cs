/*
 * Creates, sizes and arranges the main form's dockable panels through its docking manager, and
 * rebuilds a document's layout in one of several standard arrangements. Panel sizes come from the
 * form's size divided by fixed ratios; the auto-hide size is scaled by the control's auto-scale
 * factor. ArrangeStandard wraps each layout in StartArrange and EndArrange, which suspend the wait
 * cursor, show a wait dialog kept in a static field, and afterwards dispose it and refresh the
 * toolbar. Every variant layout first runs ArrangeNormal, which hides the visible panels, re-adds
 * them from the document's DockingControlUI settings and restores each window's active tab; the
 * variant then auto-hides or merges zones.
 */
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.Tabellenauswahl;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.GlobalSettingsClasses;
using BriveVik.Easymap.Controls.Docking;
using BriveVik.Common;
using BriveVik.Drawing;
using System.Collections.Generic;
using Crownwood.DotNetMagic.Docking;
using System;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using static BriveVik.WinApi.Win32;
using BriveVik.Theming;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Utilities;
using BriveVik.Drawing.Winforms;
using DrawingSizeF = BriveVik.Drawing.SizeF;
using DrawingSize = BriveVik.Drawing.Size;
using Size = System.Drawing.Size;
using Extensions = BriveVik.Drawing.Winforms.Extensions;

namespace BriveVik.Easymap.App
{
    public static class DockingHelper
    {
        /// <summary>
        /// Divisor for docked sizes: a 1400x700 form gives 400x200 (1400/3.5, 700/3.5).
        /// </summary>
        const double m_DefaultVerh = 3.5;
        /// <summary>
        /// Auto-hide edge length before scaling, multiplied by the control's auto-scale factor.
        /// </summary>
        const double m_DefaultAutoHideSize = 450;
        /// <summary>
        /// Divisor for floating sizes: a 1000x800 form gives 400x320.
        /// </summary>
        const double m_DefaultFloatingSize = 2.5;

        /// <summary>
        /// Set by StartArrange and cleared by EndArrange. It is static, so it is shared by every
        /// form.
        /// </summary>
        private static PleaseWait _WaitDialog = null;

        public static void InitDockingContent(IEMMainForm frm, IDockingContent ct, string Name, string Caption)
        {
            if (ct == null) {
                return;
            }

            DrawingSizeF scale = Extensions.FromGDI(ct.Control.GetAutoScaleFactor());

            ct.UniqueName = Name;
            ct.Title = Caption;
            ct.DisplaySize = new Size((int)(frm.Width / m_DefaultVerh), (int)(frm.Height / m_DefaultVerh));
            ct.FloatingSize = new Size((int)(frm.Width / m_DefaultFloatingSize), (int)(frm.Height / m_DefaultFloatingSize));
            // Both dimensions use scale.Width, so at a factor of 1.5 the auto-hide size is
            // 675x675.
            ct.AutoHideSize = new Size((int)(m_DefaultAutoHideSize * scale.Width), (int)(m_DefaultAutoHideSize * scale.Width));
            InitDockingContentIcon(ct);
        }

        public static void InitDockingContentIcon(IDockingContent ct)
        {
            if (ct == null) {
                return;
            }

            // The requested icon size is 16x16 times this factor, for example 24x24 at 1.5.
            DrawingSizeF scale = Extensions.FromGDI(ct.Control.GetAutoScaleFactor());
            IImage img = null;

            // 1st try: reading the icon from Component
            if (ct.Control is Common.Graphics.IIconProvider) {
                Common.Graphics.IIconProvider ip = (Common.Graphics.IIconProvider)ct.Control;
                img = ip.GetIcon(new Common.Graphics.IconProviderArgs(new DrawingSize(16, 16).Scale(scale), Extensions.FromGDI(GlobalColorScheme.Current.Control.Default.Background), WinformsFactory.Default));
            }

            // 2nd try: using the toolbox icon
            if (img == null || !(img is IBitmap)) {
                Type type = ct.Control.GetType();
                if (type.IsDefined(typeof(ToolboxBitmapAttribute), false)) {
                    object[] cattr = type.GetCustomAttributes(typeof(ToolboxBitmapAttribute), false);
                    // The IsDefined check ensures at least one attribute exists, so index 0 is
                    // valid.
                    ToolboxBitmapAttribute cattr2 = (ToolboxBitmapAttribute)cattr[0];
                    img = Extensions.FromGDI(cattr2.GetImage(ct.Control));
                }
            }

            // convert it to an Icon object
            if (img != null && (img is IBitmap)) {
                // GetHicon makes a new native handle each time. The previous icon is released
                // first, so repeated calls don't pile up icon handles.
                var h = ((IBitmap)img).GetHicon();
                DisposeDockingContentIcon(ct);
                ct.Icon = Icon.FromHandle(h);
            }
        }

        public static void DisposeDockingContentIcon(IDockingContent ct)
        {
            if (ct == null) {
                return;
            }
            var i = ct.Icon;

            // The content is cleared before the handle is destroyed, so it never holds an icon
            // whose handle is gone.
            ct.Icon = null;
            if (i != null) {
                // An Icon made by Icon.FromHandle does not own its handle, so the handle must be
                // destroyed explicitly as well as disposed.
                User32.DestroyIcon(i.Handle);
                i.Dispose();
            }
        }

        public static void DisposeDockingContent(IDockingContent ct)
        {
            DisposeDockingContentIcon(ct);
        }

        public static void AdaptFontNoAutoScale(Control c)
        {
            // For a container, auto-scaling is switched off while the font changes, so the change
            // does not rescale its layout. The previous mode is restored afterwards. For other
            // controls m is never used.
            ContainerControl container = c as ContainerControl;
            var m = AutoScaleMode.Font;

            if (container != null) {
                m = container.AutoScaleMode;
                container.AutoScaleMode = AutoScaleMode.None;
            }
            c.Font = GlobalSettings.Current.ControlFont;
            if (container != null) {
                container.AutoScaleMode = m;
            }
        }

        public static IDockingContent CreateDockingContent(IEMMainForm frm, Control c, string Name, string Caption)
        {
            // A null form yields null; a null control is not checked here.
            if (frm == null) {
                return null;
            }
            AdaptFontNoAutoScale(c);
            IDockingContent ct = frm.DockingManager.Contents.Add(c);
            ct.Title = Caption;
            ct.FullTitle = Caption;
            // InitDockingContent sets Title again. FullTitle is set only here.
            InitDockingContent(frm, ct, Name, Caption);
            return ct;
        }

        /// <summary>
        /// Returns the zone of the first content whose zone has the given state, so a state holding
        /// no contents yields null.
        /// </summary>
        public static IDockingZone GetZone(IEMMainForm frm, State dockState)
        {
            foreach (IDockingContent ct in frm.DockingManager.Contents) {
                if (ct.ParentWindowContent != null && ct.ParentWindowContent.ParentZone != null) {
                    if (ct.ParentWindowContent.ParentZone.State == dockState) {
                        return ct.ParentWindowContent.ParentZone;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first match in content order. The as-cast passes null to IsNullOrDeleted for
        /// controls that are not ILTComponent. An empty excludedStates array accepts a zone in any
        /// state.
        /// </summary>
        public static IDockingZone GetZone(IEMMainForm frm, Type[] findTypes, State[] excludedStates)
        {
            foreach (IDockingContent ct in frm.DockingManager.Contents) {
                ILTComponent cp = ct.Control as ILTComponent;
                if (!cp.IsNullOrDeleted()) {
                    Type t = cp.GetType();
                    foreach (Type ft in findTypes) {
                        if (TypeHelpers.MatchType(t, ft)) {
                            if (ct.ParentWindowContent != null && ct.ParentWindowContent.ParentZone != null &&
                                !excludedStates.Contains(ct.ParentWindowContent.ParentZone.State)) {
                                return ct.ParentWindowContent.ParentZone;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same type matching as GetZone but returns the content's window, whatever its
        /// zone state.
        /// </summary>
        public static IDockingContentWindow GetWindowContent(IEMMainForm frm, Type[] findTypes)
        {
            foreach (IDockingContent ct in frm.DockingManager.Contents) {
                ILTComponent cp = ct.Control as ILTComponent;
                if (!cp.IsNullOrDeleted()) {
                    Type t = cp.GetType();
                    foreach (Type ft in findTypes) {
                        if (TypeHelpers.MatchType(t, ft)) {
                            if (ct.ParentWindowContent != null) {
                                return ct.ParentWindowContent;
                            }
                        }
                    }
                }
            }

            return null;
        }

        public static IDockingContentWindow AddContent(IEMMainForm frm, IDockingContent c, State defaultState, bool useTabs, Type[] findWindow, Type[] findZone, State[] findZoneExcludeStates)
        {
            // With tabs, the content joins the first window holding a matching type. If that
            // window's current tab is auto-hidden, it is shown first and the window is looked up
            // again, because toggling can replace it. The new content is then added and
            // auto-hidden, so the window stays auto-hidden.
            if (useTabs) {
                IDockingContentWindow content = GetWindowContent(frm, findWindow);
                if (content != null) {
                    if (content.CurrentContent != null && content.CurrentContent.IsAutoHidden) {
                        frm.DockingManager.ToggleContentAutoHide(content.CurrentContent);
                        content = GetWindowContent(frm, findWindow);
                        frm.DockingManager.AddContentToWindowContent(c, content);
                        frm.DockingManager.ToggleContentAutoHide(c);
                    } else {
                        frm.DockingManager.AddContentToWindowContent(c, content);
                    }
                } else {
                    // With no matching window, the content falls back to zone placement below.
                    useTabs = false;
                }
            }
            if (!useTabs) {
                IDockingZone zone = GetZone(frm, findZone, findZoneExcludeStates);
                if (zone == null) {
                    // With no matching zone, the content docks in defaultState. Otherwise it is
                    // appended after the zone's last window, because the index equals the window
                    // count.
                    frm.DockingManager.AddContentWithState(c, defaultState);
                } else {
                    frm.DockingManager.AddContentToZone(c, zone, zone.Windows.Count());
                }
            }
            // May be null if the manager did not place the content in a window.
            return c.ParentWindowContent;
        }

        public static void ArrangeStandard(IEMMainForm frm, EMDocument doc)
        {
            ArrangeStandard(frm, doc, GlobalSettings.Current.StandardAnordnung);
        }
        
        public static void ArrangeStandard(IEMMainForm frm, EMDocument doc, EMStandardAnordnung std)
        {
            try {
                // The finally block runs EndArrange even if a layout throws, so the cursor and
                // dialog are always restored.
                StartArrange(frm, doc);

                switch (std) {
                    case EMStandardAnordnung.Std2:
                        ArrangeNormal2(frm, doc);
                        break;
                    case EMStandardAnordnung.KarteUndSteuerung:
                        ArrangeAutoHideRight(frm, doc);
                        break;
                    case EMStandardAnordnung.KarteUndDaten:
                        ArrangeAutoHideLeft(frm, doc);
                        break;
                    case EMStandardAnordnung.KarteMaximiert:
                        ArrangeAutoHideAll(frm, doc);
                        break;
                    // Std1 and any unlisted value get the normal layout.
                    default:
                        ArrangeNormal(frm, doc);
                        break;
                }
            } finally {
                EndArrange(frm, doc);
            }
        }

        static void StartArrange(IEMMainForm frm, EMDocument doc)
        {
            Progress.SuspendWaitCursor();

            // The wait dialog appears only once document initialization has finished; otherwise
            // EndArrange finds null and only resumes the cursor.
            if (doc.IsDocumentInitializationFinished) {
                _WaitDialog = new PleaseWait((IWin32Window)frm);
            }
        }


        static void EndArrange(IEMMainForm frm, EMDocument doc)
        {
            Progress.ResumeWaitCursor();
            if (_WaitDialog != null)
                _WaitDialog.Dispose();
            _WaitDialog = null;
            frm.UpdateToolbar();
        }

        private static void ArrangeNormal(IEMMainForm frm, EMDocument doc)
        {
            if (doc == null)
                return;
            doc.StandardAnordnung = EMStandardAnordnung.Std1;
            IDockingManager mgr = frm.DockingManager;
            // Raised while panels are hidden and re-added. The finally block resets it even on
            // failure.
            frm.IgnoreContentClose = true;
            try {
                // Erster Durchlauf: Alle sichtbaren Docking-Fenster
                var contents = mgr.Contents.Copy();

                // Merken des aktiven Fensters in jeder Zone
                var activeContents = new List<IDockingContent>();
                // Records each window's front tab before hiding, so the third pass can restore it.
                foreach (var ct in contents) {
                    if (ct.ParentWindowContent != null && Equals(ct.ParentWindowContent.CurrentContent, ct)) {
                        activeContents.Add(ct);
                    }
                }

                // Ausblenden aller (noch) sichtbaren Fenster
                var alreadyProcessed = new List<IDockingContent>();
                foreach (var ct in contents) {
                    if (ct.Visible) {
                        // Controls that are not ILTComponent are processed too; only deleted
                        // ILTComponents are skipped.
                        if (!(ct.Control is ILTComponent) || !((ILTComponent)ct.Control).Deleted) {
                            // Auto-hidden contents are shown and floating ones docked left first,
                            // so every content is hidden from a docked state.
                            if (ct.IsAutoHidden) {
                                mgr.ToggleContentAutoHide(ct);
                            }
                            if (!ct.IsDocked) {
                                mgr.AddContentWithState(ct, State.DockLeft);
                            }
                            mgr.HideContent(ct, false, true, true);

                            // Hidden contents are no longer Visible, so this list is how the
                            // second pass recognises panels that were showing.
                            alreadyProcessed.Add(ct);
                        }
                    }
                }

                // Zweiter Durchlauf: Fenster nach Anordnungsvorgaben öffnen
                foreach (IControlUI ui in doc.ControlUIManager.ControlUIs) {
                    if (ui is DockingControlUI && !ui.Deleted) {
                        DockingControlUI dcui = (DockingControlUI)ui;

                        IDockingContent ct = mgr.Contents.FindUniqueName(dcui.ControlName);
                        if (ct != null) {
                            // Only panels that were visible before this arrangement are re-added;
                            // panels already hidden stay hidden.
                            if (ct.Visible || alreadyProcessed.Contains(ct)) {
                                IDockingContentWindow ctw = AddContent(frm, ct, dcui.DockingState, dcui.DockingUseTabs, dcui.DockingFindWindow, dcui.DockingFindZone, dcui.DockingFindZoneExcludeStates);
                                // The zone, or the window if it has no zone, gets the docked size
                                // from m_DefaultVerh, for example 400x200 on a 1400x700 form.
                                if (ctw.ParentZone != null) {
                                    ctw.ParentZone.Control.Width = (int)(frm.Width / m_DefaultVerh);
                                    ctw.ParentZone.Control.Height = (int)(frm.Height / m_DefaultVerh);
                                } else {
                                    ctw.Control.Width = (int)(frm.Width / m_DefaultVerh);
                                    ctw.Control.Height = (int)(frm.Height / m_DefaultVerh);
                                }
                                // Auto-hiding comes after sizing, so the panel keeps the computed
                                // docked size for when it is shown.
                                if (dcui.DockingAutoHiddenDefault) { mgr.ToggleContentAutoHide(ct); }
                            }
                        }
                    }
                }

                // Dritter Durchlauf: Aktives Fenster einer Zone nach vorne bringen
                foreach (IDockingContent ct in activeContents) {
                    // Skips contents that are no longer in a window or are auto-hidden.
                    if (ct.ParentWindowContent != null) {
                        if (!ct.IsAutoHidden) {
                            ct.BringToFront();
                        }
                    }
                }

                // Reached only if every pass completed without an exception.
                doc.IsInStandardAnordnung = true;
            } finally {
                frm.IgnoreContentClose = false;
            }
        }

        private static void ArrangeNormal2(IEMMainForm frm, EMDocument doc)
        {
            if (doc == null)
                return;

            // ArrangeNormal sets Std1, so the values are set again here.
            ArrangeNormal(frm, doc);
            doc.StandardAnordnung = EMStandardAnordnung.Std2;
            doc.IsInStandardAnordnung = true;

            // z1 is the grid's zone and z2 the zone of the first explorer-type panel found; empty
            // exclusion arrays accept any state.
            IDockingZone z1 = GetZone(frm, new Type[] { typeof(GridControl) }, new State[] { });
            IDockingZone z2 = GetZone(frm, new Type[] { typeof(LayerAuswahl), typeof(InhaltExplorer), typeof(MapObjectToolbox), typeof(Tabellenauswahl), typeof(AnalysenExplorer) }, new State[] { });

            // Without z2 the result is the normal layout marked as Std2.
            if (z2 == null)
                return;

            z2.Control.Width = (int)(frm.Width / m_DefaultVerh);

            if (z1 == null)
                return;

            // ToList is needed because AddWindow moves windows out of z1.Windows during the loop.
            // Detaching z1's control afterwards removes the emptied zone.
            foreach (IDockingContentWindow ctw in z1.Windows.ToList()) {
                z2.AddWindow(ctw);
            }
            z1.Control.Parent = null;
            doc.IsInStandardAnordnung = true;
        }

        private static void ArrangeAutoHideAll(IEMMainForm frm, EMDocument doc)
        {
            ArrangeNormal(frm, doc);
            doc.StandardAnordnung = EMStandardAnordnung.KarteMaximiert;

            // Iterates a copy because each toggle changes the contents' placement.
            foreach (IDockingContent ct in frm.DockingManager.Contents.Copy()) {
                if (!ct.IsAutoHidden) {
                    frm.DockingManager.ToggleContentAutoHide(ct);
                }
            }
            doc.IsInStandardAnordnung = true;
        }

        private static void ArrangeAutoHideLeft(IEMMainForm frm, EMDocument doc)
        {
            ArrangeNormal(frm, doc);
            doc.StandardAnordnung = EMStandardAnordnung.KarteUndDaten;

            // Auto-hides the contents sharing the layer selection's window, then widens the grid's
            // zone to the docked width.
            IDockingContentWindow cw = GetWindowContent(frm, new Type[] { typeof(LayerAuswahl) });
            foreach (IDockingContent ct in frm.DockingManager.Contents.Copy()) {
                if (!ct.IsAutoHidden && Equals(ct.ParentWindowContent, cw)) {
                    frm.DockingManager.ToggleContentAutoHide(ct);
                }
            }

            cw = GetWindowContent(frm, new Type[] { typeof(GridControl) });
            if (cw != null) {
                if (cw.ParentZone != null) {
                    cw.ParentZone.Control.Width = (int)(frm.Width / m_DefaultVerh);
                }
            }
            doc.IsInStandardAnordnung = true;
        }

        private static void ArrangeAutoHideRight(IEMMainForm frm, EMDocument doc)
        {
            ArrangeNormal(frm, doc);
            doc.StandardAnordnung = EMStandardAnordnung.KarteUndSteuerung;

            // Mirrors ArrangeAutoHideLeft: the grid's window is auto-hidden and the layer
            // selection's zone is widened instead.
            IDockingContentWindow cw = GetWindowContent(frm, new Type[] { typeof(GridControl) });
            foreach (IDockingContent ct in frm.DockingManager.Contents.Copy()) {
                if (!ct.IsAutoHidden && Equals(ct.ParentWindowContent, cw)) {
                    frm.DockingManager.ToggleContentAutoHide(ct);
                }
            }

            cw = GetWindowContent(frm, new Type[] { typeof(LayerAuswahl) });
            if (cw != null) {
                if (cw.ParentZone != null) {
                    cw.ParentZone.Control.Width = (int)(frm.Width / m_DefaultVerh);
                }
            }
            doc.IsInStandardAnordnung = true;
        }
    }
}
