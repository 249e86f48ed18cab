/*
 * Creates legends bound to a geographic master, which must be a GeographicArea or an
 * IGeographicLegendEntriesProvider. Create lets the user pick the master in a selector dialog, or
 * skips the dialog when exactly one candidate is already preselected, and then passes it to
 * CreateCore. CreateCore stores the master in a field, builds the component through the base
 * factory, then attaches a geographic layer connector, a list builder and a unique caption. Finish
 * later reads the same field to set each created legend's provider, so CreateCore must run before
 * Finish.
 */
using System;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;

using BriveVik.Drawing;
using BriveVik.Easymap.App.Scripting.WindowlessComponents.Special;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.App.Dialogs;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;

using Icons = BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Icons;
using BriveVik.Common.Hierarchy;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using System.Xml.Serialization;
using MapLegends = BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;


namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
    public class GeographicLayerLegendFactory : EMHeaderedGridFactory<EMGeographicLegendComponent, BaseMapLegendUI>
    {
        /// <summary>
        /// The master chosen in CreateCore. It is never cleared, so a later Finish reuses the last
        /// master.
        /// </summary>
        WindowlessComponent m_PreselectedMaster = null;

        public override void Finish(object[] createdObjects)
        {
            base.Finish(createdObjects);

            // Each created object is cast to LegendComponent, so any other object type makes this
            // loop throw.
            foreach (LegendComponent c in createdObjects)
            {
                c.LegendProvider = m_PreselectedMaster;
            }
        }

        protected override Type GetTypeForCreation()
        {
            // Both branches return the same type. The check only mirrors the GeographicArea case
            // in CreateControlUI.
            if (m_PreselectedMaster is GeographicArea)
                return typeof(EMGeographicLegendComponent);

            return typeof(EMGeographicLegendComponent);
        }


        protected override BaseMapLegendUI CreateControlUI()
        {
            if (m_PreselectedMaster is GeographicArea || m_PreselectedMaster is IGeographicLegendEntriesProvider)
                return new GeographicLayerLegendUI();

            // Only a GeographicArea or IGeographicLegendEntriesProvider master has a UI. Any
            // other master throws here.
            throw new NotSupportedException("201801231237");
        }

        public override object Create(WindowlessComponentFactory factory)
        {
            using (SelectTreeItem dlg = CreateElementSelectorDialog(this.Document, new Type[] { typeof(GeographicArea), typeof(IGeographicLegendEntriesProvider) },
                Factories_WindowlessComponents_Resources.Bezugskarte,
                Factories_WindowlessComponents_Resources.BezugskarteDescription,
                Factories_WindowlessComponents_Resources.InsertGrenzlegende))
            {

            // ItemsAvailable counts candidates of both accepted types. With zero candidates, an
            // error is shown and nothing is created.
            int countDatatables = dlg.ItemsAvailable();
            int preselectSingle = countDatatables;
            if (preselectSingle == 0)
            {
                MessageBox.Show(this.Document.Form, Factories_WindowlessComponents_Resources.ErrorInsertGrenzlegende,
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // With exactly one candidate that the dialog has already selected, the dialog is not
            // shown. With two or more candidates, or none selected, the user must confirm with OK,
            // and a cancel returns null at the end.
            bool ok = preselectSingle == 1 && dlg.SelectedObject != null;
            if (ok || DialogResult.OK == dlg.ShowDialog(this.Document.Form))
            {
                if (!(dlg.SelectedObject is GeographicArea) && !(dlg.SelectedObject is IGeographicLegendEntriesProvider))
                    return null;

                // An IGeographicLegendEntriesProvider need not be a component, so a provider that
                // is not a WindowlessComponent also yields null.
                if (!(dlg.SelectedObject is WindowlessComponent master))
                    return null;

                LegendComponent legend = CreateCore(factory, master);

                return legend;
            }

            return null;
            }
        }

        /// <summary>
        /// Erzeugt eine neu konfigurierte Legende beruhend auf der angegebenen master-Komponente.
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="master"></param>
        /// <returns></returns>
        internal LegendComponent CreateCore(WindowlessComponentFactory factory, WindowlessComponent master)
        {
            // Stored before base.Create, because the type and UI overrides branch on this field
            // and Finish reads it afterwards.
            m_PreselectedMaster = master;
            LegendComponent wc = (LegendComponent)base.Create(factory);

            // The geographic connector, a list builder without sample borders and a caption unique
            // within the document's node manager replace what the base factory set up.
            wc.LegendDescriptionSource = new EMGeographicLayerLegendConnector();
            var builder = new LegendEntryListBuilder();
            builder.DrawSampleBorder = false;
            wc.LegendBuilder = builder;

            //*** etwaige weitere Initialisierung.
            wc.Caption = LTComponentHelper.GetNextCaption(this.Document.NodeManager,
                    MapLegends.DefaultCaptions.GetGeographicLayerLegendCaption(), false);

            return wc;

        }

        protected override void InitWithAppDefaults(WindowlessComponent wc)
        {
            base.InitWithAppDefaults(wc);
            // Components that are not a HeaderedGrid only get the base defaults.
            HeaderedGrid hg = wc as HeaderedGrid;
            if (hg != null)
            {
                // The default header is a macro text from the scripting context; the fonts are the
                // settings' legend fonts converted from points (they set the margins), as the
                // analysis legends get them.
                hg.InitWithAppDefaults(GeographicLayerLegendScriptingContext.GetDefaultHeaderMakroText());
            }
        }

        protected override IImage InternalGetIcon(IconProviderArgs args)
        {
            return Icons.GetGeographicLayerLegendIcon(args);
        }

    }
}
