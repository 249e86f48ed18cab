/*
 * Supplies the commands offered for windowless map components: opening the table-to-map link
 * dialog, searching one layer, fitting the component's size to its intended viewport, resetting
 * the view to all layers, switching the map base for one area's layers, and maximizing a component
 * within its parent. Each command keeps the component or document it was built for. In OnUpdate it
 * recomputes Visible, Enabled or its caption from that object's current state. Execute acts on the
 * same object again, so a component deleted in between makes the update step hide or disable the
 * command.
 */
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.MapView_.Commands;
using BriveVik.Easymap.Controls.MapView_.Commands.Edit;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Maps.Providers;
using System.Collections.Generic;
using BriveVik.Common.Interfaces;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands
{
    internal class CommandEditKopplung : XamlCommand
    {
        /// <summary>
        /// No container is passed. The caption comes from resources, and the document is kept only
        /// for handing to the dialog on execute.
        /// </summary>
        public CommandEditKopplung(EMDocument doc) : base((System.ComponentModel.IContainer)null, ControlUI_WindowlessComponents_Resources.TabelleUndKarteKoppeln)
        {
            this.Document = doc;
        }

        public EMDocument Document { get; set; }
        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
        }
        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // The second argument is passed as null, so the dialog gets only the document.
            KopplungHelper.ShowKopplungsDialog(this.Document, null);
        }

        protected override string GetXamlImageContent()
        {
            return Common.Resources.TabelleKarteKoppeln;
        }
    }

    [ShowForChildsAttribute()]
    [CommandOrdinal(60)]
    internal class CommandSearchMapElements : XamlCommand
    {
        /// <summary>
        /// The full type name serves as the command's Name, so lookups by CommandName find this
        /// instance.
        /// </summary>
        public static string CommandName = typeof (CommandSearchMapElements).FullName;

        public CommandSearchMapElements(WindowlessComponent searchRoot, EMDocument doc) : base(ControlUI_WindowlessComponents_Resources.Suchen)
        {
            Name = CommandName;
            this.Document = doc;
            SearchRoot = searchRoot;
        }

        protected override string GetXamlImageContent()
        {
            return Resources.Search;
        }

        public EMDocument Document { get; set; }
        public WindowlessComponent SearchRoot { get; set; }

        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            await base.OnExecuteAsync(executeArgs);
            // Runs nothing when there is no document, when the execution context forbids UI, or
            // when no search root was given.
            if (this.Document == null || !executeArgs.AllowUI || SearchRoot == null)
                return;
            // Automatic root choosing is turned off, so the search is confined to this command's
            // component rather than one picked from the active page.
            var cmd = new CommandSearch(null)
            {
                BoundControl = Document.Form.ActivePage,
                AutoChooseSearchRoot = false,
                SearchRoot = SearchRoot
            };
            await cmd.ExecuteAsync(executeArgs.ExecutionContext);
        }

        /// <summary>
        /// Only a visible GeographicLayer shows the command. A layer whose logical layer is a
        /// dead-border layer stays hidden unless it is also a topo-border layer. Any other
        /// component type hides the command.
        /// </summary>
        private bool CalcVisible()
        {
            GeographicLayer layer = SearchRoot as GeographicLayer;
            if (layer != null)
            {
                var logLayer = layer.LogicalLayer;
                var deadBorders = logLayer as ILogicalDeadBorderLayer;
                if (deadBorders != null && !(logLayer is ILogicalTopoBorderLayer))
                    return false;
                return layer.Visible;
            }
            return false;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            this.Visible = CalcVisible();
        }
    }

    [CommandOrdinal(81)]
    internal class CommandAdaptLocationToViewport : Command
    {
        public static string CommandName = "CommandAdaptLocationToViewport";
        private GeographicArea m_ga;

        /// <summary>
        /// The caption is two resource texts joined by a backslash.
        /// </summary>
        private static string CommandCaption = string.Format("{0}\\{1}",
                                                             ControlUI_WindowlessComponents_Resources.Kartengroesse,
                                                             ControlUI_WindowlessComponents_Resources
                                                                 .GroesseDenEbenenAnpassen);

        public CommandAdaptLocationToViewport(GeographicArea ga)
            : base(CommandName, CommandCaption)
        {
            m_ga = ga;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            Enabled = CalcEnabled();
        }

        /// <summary>
        /// Besides computing the result, this rewrites Text, replacing any [CAPTION] and
        /// [PARENTCAPTION] markers with the area's and its parent's captions. It then checks
        /// whether the intended viewport, mapped through the container's transform, fits the
        /// current location with 1% slack. For example, with a location 100 wide, an area 101 wide
        /// passes (101 is not above 101), but 101.5 disables the command.
        /// </summary>
        private bool CalcEnabled()
        {
            if (m_ga.IsNullOrDeleted())
                return false;
            base.Text = CommandCaption.Replace("[CAPTION]", m_ga.Caption).Replace("[PARENTCAPTION]",
                                                                                  m_ga.Parent.Caption);
            var area = ((WindowlessZoomableContainer)m_ga).DefaultIntendedViewport.Transform(((WindowlessContainer)m_ga).Transform);
            if (area.Width > ((WindowlessComponent)m_ga).Location.Width * 1.01f)
                return false;
            if (area.Height > ((WindowlessComponent)m_ga).Location.Height * 1.01f)
                return false;
            return true;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // Repeats the check at execution time, because the component may have changed or been
            // deleted since the last update.
            if (!CalcEnabled())
                return;
            ((WindowlessZoomableContainer)m_ga).AdaptLocationToIntendedViewport();
        }
    }
    [CommandOrdinal(80)]
    public class CommandAlleEbenenEinpassen : Command
    {
        public static string CommandName = "CommandAlleEbenenEinpassen";
        private GeographicArea m_ga;

        public CommandAlleEbenenEinpassen(GeographicArea ga)
            : base(CommandName, ControlUI_WindowlessComponents_Resources.AlleEbenenEinpassen)
        {
            m_ga = ga;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            // The command always stays visible, but is disabled once the area is gone or deleted.
            Enabled = !m_ga.IsNullOrDeleted();
            Visible = true;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (m_ga != null)
                ((WindowlessZoomableContainer)m_ga).ResetView();
        }
    }

    [CommandOrdinal(120)]
    internal class CommandKartengrundlagenWechselnNurKarte : MapChange.EMCommandKartengrundlagenWechseln
    {
        private GeographicArea m_ga;

        public CommandKartengrundlagenWechselnNurKarte(GeographicArea ga, EMDocument doc) : base(doc)
        {
            m_ga = ga;
        }

        /// <summary>
        /// Limits the base map-change command to this area's geographic layers instead of whatever
        /// the base would choose.
        /// </summary>
        protected override IEnumerable<IGeographicStructureBased> GetLayers()
        {
            return m_ga.GetGeographicLayers();
        }
    }

    [CommandOrdinal(82)]
    internal class CommandMaximieren : Command
    {
        public static string CommandName = "CommandMaximieren";

        private static string CommandCaption = string.Format("{0}\\{1}",
                                                             ControlUI_WindowlessComponents_Resources.Kartengroesse,
                                                             ControlUI_WindowlessComponents_Resources.Maximieren);

        private WindowlessComponent m_wc;

        public CommandMaximieren(WindowlessComponent wc) : base(CommandName, CommandCaption)
        {
            m_wc = wc;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            Visible = CalcVisible();
        }

        /// <summary>
        /// Fills the caption markers from the component and its parent. Without a live component or
        /// a parent, the base text is returned unchanged.
        /// </summary>
        protected override string PrepareDisplayableText()
        {
            string text = base.PrepareDisplayableText();
            if (m_wc.IsNullOrDeleted() || m_wc.Parent == null)
                return text;
            text = CommandCaption.Replace("[CAPTION]", m_wc.Caption);
            text = text.Replace("[PARENTCAPTION]", m_wc.Parent.Caption);
            return text;
        }

        /// <summary>
        /// Visible only for a live component that has a parent and reports itself as sizable, since
        /// execution needs the parent's usable area.
        /// </summary>
        private bool CalcVisible()
        {
            if (m_wc.IsNullOrDeleted() || m_wc.Parent == null)
                return false;
            if (!m_wc.IsSizable())
                return false;
            return true;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // The component takes on the parent's usable area as its new location.
            m_wc.Location = m_wc.Parent.UsableArea.CloneTyped();
        }
    }

    
}
