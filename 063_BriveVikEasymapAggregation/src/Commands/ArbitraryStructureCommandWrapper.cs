/*
 * Wraps an existing command so that, before it runs, the user picks a dynamic geographic structure
 * from the document. Derived classes decide which structures qualify (ExecutableFor) and hand the
 * chosen one to the inner command (ApplyStructure). On execution, OnDoCommand asks for the
 * structure through a single-page wizard, applies it and then awaits the inner command. Updates
 * recompute Enabled, Visible and Text, but are skipped while an execution is in flight. The name
 * of the last structure picked in the dialog is kept in the document's property bag under a fixed
 * key and preselected next time.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Common.Collections;
using BriveVik.Common.Controls.Wizard;
using System.Threading.Tasks;

namespace BriveVik.Easymap.Aggregation.Commands
{
    public abstract class ArbitraryStructureCommandWrapper : XamlCommand, IIconProvider
    {
        /// <summary>
        /// Throws on a null command and takes over the inner command's icon provider when it is a
        /// XamlCommand. UpdateText calls the virtual GetOriginalDescription and ReplaceMacros from
        /// here, so a derived override runs before the derived constructor body has run.
        /// </summary>
        public ArbitraryStructureCommandWrapper(Command cmd, Boolean autoDisposeInnerCommand)
            : base(string.Empty)
        {
            if (cmd == null)
                throw new ArgumentNullException("cmd");

            m_innerCmd = cmd;
            AutoDisposeInnerCommand = autoDisposeInnerCommand;

            var xamlCommand = m_innerCmd as XamlCommand;
            if (xamlCommand != null)
                IconProvider = xamlCommand.IconProvider;

            Name = string.Format("°ArbitraryStructureCommandWrapper für {0}", cmd.Name);
            UpdateText();
        }

        /// <summary>
        /// When true, Dispose also disposes the inner command; otherwise the caller still owns it.
        /// </summary>
        public Boolean AutoDisposeInnerCommand { get; private set; }

        protected abstract EMDocument Document { get; }

        /// <summary>
        /// m_innerCmd is nulled whether or not it was disposed here. Afterwards CalcEnabled and
        /// CalcVisible return false, and OnExecuteAsync throws InvalidOperationException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            MarkDisposed();

            if (m_innerCmd != null && AutoDisposeInnerCommand)
                m_innerCmd.Dispose();
            m_innerCmd = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads Text from a fresh instance of the inner command's runtime type, not from
        /// m_innerCmd itself, so the label does not depend on the inner command's current state.
        /// Activator.CreateInstance needs a public parameterless constructor on that type; without
        /// one it throws.
        /// </summary>
        protected virtual String GetOriginalDescription()
        {
            if (m_innerCmd == null)
                return null;

            ThrowIfInnerCommandIsDisposed();
            Command cmd = ((Command)Activator.CreateInstance(m_innerCmd.GetType()));
            return cmd.Text;
        }

        /// <summary>
        /// Hook for derived classes to rewrite the description; the default returns it unchanged.
        /// </summary>
        protected virtual String ReplaceMacros(String s)
        {
            return s;
        }

        /// <summary>
        /// Builds Text from the type's default description and guarantees a trailing ellipsis. For
        /// example, "Farbe" becomes "Farbe...", while "Farbe..." stays as it is.
        /// </summary>
        private void UpdateText()
        {
            var s = GetOriginalDescription();
            s = ReplaceMacros(s);
            if (!s.EndsWith("..."))
                s += "...";
            Text = s;
        }

		protected Command m_innerCmd;

        public Command InnerCommand
        {
            get { return m_innerCmd; }
        }

        /// <summary>
        /// Only a disposed inner command throws here; a null one is left to the callers' own
        /// checks.
        /// </summary>
        private void ThrowIfInnerCommandIsDisposed()
        {
            if (m_innerCmd != null && m_innerCmd.IsDisposed)
                throw new ObjectDisposedException("m_innerCmd");
        }

        /// <summary>
        /// Default is false, so a subclass that does not override this is never enabled. The same
        /// method is passed as the filter to AskStructure.
        /// </summary>
        protected virtual Boolean ExecutableFor(IDynamicGeographicStructure ds)
        {
            return false;
        }

        /// <summary>
        /// Scans the items of the aggregation structure manager and is true at the first structure
        /// for which ExecutableFor holds. It returns false immediately at the first item that is
        /// not an IDynamicGeographicStructure, even if a later item would qualify. For items [A not
        /// executable, B executable] the result is true; for [non-dynamic X, B] it is false. An
        /// empty container also gives false.
        /// </summary>
        public Boolean CalcEnabled
        {
            get
            {
                if (m_innerCmd == null || Document == null || m_innerCmd.IsDisposed)
                    return false;

                ThrowIfInnerCommandIsDisposed();
                var ans = Document.AggregationStructureManager;
                foreach (object agg in ((BriveVik.Common.ComponentModel.LTContainer)ans).Items)
                {
                    var d = agg as IDynamicGeographicStructure;
                    if (d == null)
                        return false; // das Commando unterstützt nur IDynamicGeographicStruktur

                    if (ExecutableFor(d))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Hook that passes a structure to the inner command. It receives null from CalcVisible and
        /// the user's choice from OnDoCommand just before the inner command runs.
        /// </summary>
        protected virtual void ApplyStructure(IDynamicGeographicStructure ds)
        {
        }

        /// <summary>
        /// Evaluating this changes the inner command: it clears the applied structure with
        /// ApplyStructure(null), lets the inner command update itself, and then reports the inner
        /// command's Visible.
        /// </summary>
        public Boolean CalcVisible
        {
            get
            {
                if (m_innerCmd == null || Document == null || m_innerCmd.IsDisposed)
                    return false;
                ThrowIfInnerCommandIsDisposed();

                ApplyStructure(null);
                m_innerCmd.Update(null);
                return m_innerCmd.Visible;
            }
        }

        protected void OnUpdate()
        {
            Enabled = CalcEnabled;
            Visible = CalcVisible;
            UpdateText();
        }

        /// <summary>
        /// Returns the chosen structure, or null. It returns without showing the dialog when
        /// exactly one node is enabled and a preselection exists; in that case nothing is stored as
        /// the new preselection. With a null parent window and more than one enabled node, the
        /// result is null.
        /// </summary>
        public IDynamicGeographicStructure AskStructure(IWin32Window parentWindow, EMDocument doc, Predicate<IDynamicGeographicStructure> filter)
        {
            using (var wizard = new WizardDialog())
            {
            wizard.WizardMode = WizardModes.SinglePage;
            var page = new PageChooseStruktur();
            page.Document = doc;
            page.Filter = filter;
            page.Caption = Command_Resources.AuswahlDerEbene;
            wizard.Title = SolidCaption;
            page.Description = string.Format(Command_Resources.ArbiCommandWrapperSolidCaption, SolidCaption);
            // If the inner command's own text ends in "...", the OK button reuses the Next
            // button's caption.
            if (m_innerCmd.Text.EndsWith("..."))
                wizard.OkButtonText = wizard.NextButton.Text;
            if (IconProvider != null)
                page.CaptionXamlImageDefinition = Properties.Resources.Gebietsorganisation;
            // The preselection must be set before EnabledNodeCount is checked, because the
            // single-node shortcut below returns it.
            page.Struktur = GetPreselectedStruktur(doc, filter);
            page.AllowRenameStructures = false;
            wizard.SetHelpProvider(m_innerCmd.GetType().Name);
            if (m_innerCmd.GetType().IsDefined(typeof(ZeigeZuordnungCaptionInMainMenuAuswahl), false))
                page.Descriptor = new UntereZuordnungUIDescriptor();
            if (page.EnabledNodeCount == 1 && page.Struktur != null)
                return page.Struktur;
            wizard.Pages.Add(page);
            if (parentWindow == null || wizard.ShowDialog(parentWindow) != DialogResult.OK)
                return null;
            SetPreselectedStruktur(page.Struktur, doc);
            return page.Struktur;
            }
        }

        /// <summary>
        /// Requires a UI parent window. The steps run in this order: ask, apply, await the inner
        /// command. A cancelled selection returns without running the inner command.
        /// </summary>
        protected async Task OnDoCommand(CommandExecuteArgs commandExecuteArgs)
        {
            var parentWindow = commandExecuteArgs.GetParentWindow();
            if (parentWindow == null)
                throw new InvalidOperationException(Command_Resources.DiesesKommandoStehtNurMitUIZurVerfuegung);
            if (m_innerCmd == null)
                throw new ObjectDisposedException(Name);
            ThrowIfInnerCommandIsDisposed();

            var struktur = AskStructure(parentWindow, Document, ExecutableFor);
            if (struktur == null)
                return;
            ApplyStructure(struktur);
            await m_innerCmd.ExecuteAsync(commandExecuteArgs.ExecutionContext);
        }

        /// <summary>
        /// The counter brackets the whole asynchronous run, and the finally block lowers it even
        /// when the run throws. While it is above zero, OnUpdate does nothing, so CalcVisible's
        /// ApplyStructure(null) cannot clear the structure applied for the running inner command.
        /// </summary>
        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            if (m_innerCmd == null)
                throw new InvalidOperationException();
            ThrowIfInnerCommandIsDisposed();

            m_nExecuting++;
            try
            {
                await OnDoCommand(executeArgs);
            }
            finally
            {
                m_nExecuting--;
            }
        }

        /// <summary>
        /// A counter rather than a flag, so overlapping executions nest: two running executions
        /// give 2, and updates resume only when both have finished.
        /// </summary>
        private int m_nExecuting;

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            if (m_nExecuting > 0)
                return;

            OnUpdate();
        }

        /// <summary>
        /// Strips any menu path before the last backslash and every "...". For example,
        /// "Optimierungen\Farbe..." yields "Farbe".
        /// </summary>
        protected string SolidCaption
        {
            get
            {
                var ans = Text;
                var slash = ans.LastIndexOf('\\');
                if (slash >= 0)
                    ans = ans.Substring(slash + 1);
                ans = ans.Replace("...", "");
                return ans;
            }
        }

        /// <summary>
        /// First tries the structure whose name was stored under the property-bag key, provided it
        /// passes the filter. Otherwise it returns the first structure in Strukturen that passes,
        /// or null if none does. A null filter accepts every structure.
        /// </summary>
        private IDynamicGeographicStructure GetPreselectedStruktur(EMDocument doc, Predicate<IDynamicGeographicStructure> filter)
        {
            var pb = doc.DocumentProperties.PropertyBag;
            var id = pb["ArbitraryStructureCommandWrapper"];
            var dyna = doc.AggregationStructureManager.FindComponentByName(id) as IDynamicGeographicStructure;
            if (dyna != null)
            {
                if (filter == null || filter(dyna))
                    return dyna;
            }

            foreach (var agg in doc.AggregationStructureManager.Strukturen)
            {
                if (filter == null || filter(agg))
                    return agg;
            }

            return null;
        }

        /// <summary>
        /// Stores only the name, and only when the structure is an ILTComponent.
        /// GetPreselectedStruktur later resolves that name again with FindComponentByName.
        /// </summary>
        private void SetPreselectedStruktur(IDynamicGeographicStructure agg, EMDocument doc)
        {
            var icomp = agg as BriveVik.Common.ComponentModel.ILTComponent;
            if (icomp != null)
                Document.DocumentProperties.PropertyBag["ArbitraryStructureCommandWrapper"] = icomp.Name;
        }

        /// <summary>
        /// Icons come from the inner command when it provides them; otherwise there is no icon.
        /// </summary>
        protected override BriveVik.Drawing.IImage InternalGetIconImage(IconProviderArgs args)
        {
            var iconProvider = m_innerCmd as IIconProvider;
            if (iconProvider == null)
                return null;
            return iconProvider.GetIcon(args);
        }
    }
}
