using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard.Commands.Controls;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using Registry = BriveVik.Common.Registry.Registry;

namespace BriveVik.Easymap.App.UpgradeWizard.Commands
{
    /// <summary>
    /// Switches all sheets of an older document to the automatic zoom (the scale follows the
    /// measurement target). Offered once per document when it is opened; the user can turn the
    /// question off (<see cref="ErneutNachfragen"/>).
    /// </summary>
    internal class CommandAnZoomautomatikAnpassen : Command
    {
        private const string RegistrySection = "Settings";
        private const string RegistryKey = "ZoomautomatikAnpassenErneutNachfragen";
        private const string DocumentPropertyKey = "ZoomautomatikWurdeAngepasst";

        public CommandAnZoomautomatikAnpassen(EMDocument doc)
            : base("Kartenmappe auf Zoomautomatik umstellen")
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
        /// Asks the user (unless the question is turned off or the document was already switched)
        /// and switches the document when the user agrees.
        /// </summary>
        public async Task AskAndExecuteAsync(IExecutionContext executionContext)
        {
            if (Document == null || !ErneutNachfragen || (bool)Document.DocumentProperties[DocumentPropertyKey, false])
                return;
            IWin32Window owner = Document.Form as IWin32Window;
            if (AskZoomautomatikAnpassenOptionen.AskOptions(owner) != DialogResult.OK)
                return;
            await ExecuteAsync(executionContext);
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            Enabled = Document != null;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (Document == null)
                return;
            foreach (Paper paper in Document.FindTypedObject(typeof(Paper), false))
                paper.ScaleCalculationMode = ScaleCalculationModes.MeasurementTarget;
            Document.DocumentProperties[DocumentPropertyKey, false] = true;
            Document.Modified = true;
        }
    }
}
