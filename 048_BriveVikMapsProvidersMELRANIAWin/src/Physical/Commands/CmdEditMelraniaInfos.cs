/*
 * Offers a command, visible only when extended editing is allowed, that edits a MELRANIA file's
 * metadata in a one-page wizard and saves the changes into that file. The file is opened twice.
 * The first open is read-only and fills a MelraniaProperties object, and that geography is closed
 * again before the dialog shows. After the user confirms, the file is opened for editing and
 * writing so the properties and each layer's settings can be applied and saved. Errors during
 * execution are shown to the user instead of being propagated.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Common.Winforms;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.MELRANIA.Physical.Creation;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.Physical.Commands
{
    /// <summary>
    /// Edits the metadata of a MELRANIA file in a wizard and writes the changes straight into that
    /// file.
    /// </summary>
    public class CmdEditMelraniaInfos : Command
    {
        public CmdEditMelraniaInfos(string filename)
        {
            Text = "Metadaten editieren";
            Filename = filename;
        }

        public string Filename { get; private set; }

        static bool IsAvailable()
        {
            return AssemblyGlobalProperties.AllowExtendedEditing();
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            // Hidden and disabled together, both driven by the same check that OnExecute repeats.
            Visible = IsAvailable();
            Enabled = Visible;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // Checked again here so that execution without a prior update still respects
            // availability.
            if (!IsAvailable())
                return;

            try
            {
                InternalExecute(executeArgs.GetParentIWindow());
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(executeArgs.GetParentIWindow(), ex, true);
            }
        }

        /// <summary>
        /// Opens the file with the given flags, trying each "melrania" licence key until one open
        /// succeeds; with no keys it opens without a key.
        /// </summary>
        void OpenGeo(MGeographie geo, OpenFlags of)
        {
            var keys = BriveVik.Common.LicenseManager.Licenses.Current.GetKeys("melrania");

            if (keys.Count == 0)
                geo.Open(Filename, of, 0);

            foreach (string key in keys)
            {
                try
                {
                    geo.Open(Filename, of, 0, null, key);
                    return; // Corrent one found
                }
                catch (Exception)
                {
                    // Failures with earlier keys are swallowed so the next key is tried, and only
                    // the last key's failure is rethrown; e.g. with three keys that all fail, only
                    // the third error reaches the caller.
                    if (key == keys.Last())
                        throw; // re-throw if inapplicable
                }
            }
        }

        void InternalExecute(IWindow parentWindow)
        {
            MelraniaProperties melraniaProps = new MelraniaProperties();
            melraniaProps.EditMetadatenModus = true;
            melraniaProps.ExportUsage = ExportUsages.Other;
            // The read-only geography is disposed once the properties have been read, before the
            // wizard opens.
            using (MGeographie geo = new MGeographie())
            {
                OpenGeo(geo, OpenFlags.Read | OpenFlags.Tmplt | OpenFlags.Projektionsinformationen);

                melraniaProps.Init(geo, geo, geo.GetStandardTemplate(), null);

                melraniaProps.SetKoordinatensystemEditable(geo.GetProj4Settings());

                // For topo files, layers of the Topoebene type are left out of the editable layer
                // list.
                if (geo.IsTopoMelrania() == true)
                    melraniaProps.Ebenenzuordnungen = new MelraniaLayerPropertiesCollection(geo.Ebenen().Cast<MGeoEbene>().Where(_eb => _eb.GetEbenentyp() != (short)(int)EbenentypEx.Topoebene));
                else
                    melraniaProps.Ebenenzuordnungen = new MelraniaLayerPropertiesCollection(geo.Ebenen().Cast<MGeoEbene>());
            }

            // Switches every layer entry into info-editing mode before the wizard shows them.
            foreach (var el in melraniaProps.Ebenenzuordnungen)
                el.EditInfoMode = true;

            WizardDialog wizard = new WizardDialog();
            wizard.Caption = Filename;
            wizard.WizardMode = WizardModes.Standard;
            wizard.OkButtonText = "Speichern";
            wizard.Title = "Melrania Metadaten";

            PageProperties page = new PageProperties();
            page.SelectedObject = melraniaProps;
            page.Caption = System.IO.Path.GetFileNameWithoutExtension(Filename);
            page.Description = "Wenn Sie auf \"Speichern\" klicken, werden die Daten direkt in der Melrania-Datei geändert.";
            page.CanFinish = true;
            wizard.Pages.Add(page);

            // Cancel leaves the file untouched, because it has not yet been reopened for writing.
            if (wizard.ShowDialog(parentWindow.ToWin32()) == DialogResult.Cancel)
                return;

            using (MGeographieExt geoExt = new MGeographieExt())
            {
                try
                {
                    OpenGeo(geoExt, OpenFlags.Projektionsinformationen | OpenFlags.Edit | OpenFlags.Write);
                }
                catch (Exception ex)
                {
                    // A failing write-open is reported as a harmless error and ends the command
                    // without saving.
                    TraceHelper.DisplayHarmlessError(parentWindow, ex, Text);
                    return;
                }

                melraniaProps.Apply(geoExt);

                foreach (var el in melraniaProps.Ebenenzuordnungen)
                {
                    // Looks up the file's layer that matches each entry's Grenztyp; entries
                    // without a matching layer are skipped.
                    MGeoEbeneExt ext = (MGeoEbeneExt)((MGeographie)geoExt).GetEbene(el.Grenztyp, false);
                    if (ext != null)
                        el.Apply(ext);
                }

                // Changes reach the file only here, after the properties and every matched layer
                // have been applied.
                geoExt.Save();
            }
        }
    }
}
