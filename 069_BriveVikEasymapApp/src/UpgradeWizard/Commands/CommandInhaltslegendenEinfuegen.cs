using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements;
using BriveVik.WindowlessComponents.Special.Predefined;
using Registry = BriveVik.Common.Registry.Registry;

namespace BriveVik.Easymap.App.UpgradeWizard.Commands
{
    /// <summary>
    /// Documents older than version 12 have no content legends: one is added to the content view
    /// for every map layer that has none. The user is asked first unless the question is turned
    /// off (<see cref="ErneutNachfragen"/>), in which case nothing is added.
    /// </summary>
    internal class CommandInhaltslegendenEinfuegen : Command
    {
        private const string RegistrySection = "Settings";
        private const string RegistryKey = "InhaltslegendenEinfuegenErneutNachfragen";

        public CommandInhaltslegendenEinfuegen(EMDocument doc)
            : base("Inhaltslegenden einfügen")
        {
            Document = doc;
        }

        public EMDocument Document { get; private set; }

        /// <summary>
        /// Whether the question is asked when an older document is opened (default: yes).
        /// </summary>
        public static bool ErneutNachfragen
        {
            get { return Registry.Default.ReadValue(RegistrySection, RegistryKey, true); }
            set { Registry.Default.WriteValue(RegistrySection, RegistryKey, value); }
        }

        public static bool ShouldSerializeErneutNachfragen()
        {
            return !ErneutNachfragen;
        }

        public static void ResetErneutNachfragen()
        {
            Registry.Default.ResetValue(RegistrySection, RegistryKey);
        }

        /// <summary>
        /// The map layers of the document that have no content legend yet.
        /// </summary>
        private List<GeographicLayer> GetLayersWithoutContentLegend()
        {
            ContentContainer cc = Document?.NodeManager?.ContentContainer;
            if (cc == null)
                return new List<GeographicLayer>();
            return Document.FindTypedObject(typeof(GeographicLayer), false)
                .OfType<GeographicLayer>()
                .Where(layer => cc.GetContentComponentsOf(layer).IsEmpty())
                .ToList();
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            Enabled = ErneutNachfragen && GetLayersWithoutContentLegend().Count > 0;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (Document == null || !ErneutNachfragen)
                return;
            List<GeographicLayer> layers = GetLayersWithoutContentLegend();
            if (layers.Count == 0)
                return;
            DialogResult answer = MessageBox.Show(Document.Form as IWin32Window,
                "Die Kartenmappe wurde mit einer älteren Version erstellt. Sollen für die Kartenebenen Inhaltslegenden eingefügt werden?",
                EMApplication.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer != DialogResult.Yes)
                return;
            Document.UndoManager.BeginContainer(Text);
            try
            {
                foreach (GeographicLayer layer in layers)
                    GeographicLayerContentLegendFactoryExtensions.AddContentLegend(Document, layer);
            }
            finally
            {
                Document.UndoManager.EndContainer();
            }
        }
    }
}
