/*
 * A one-page wizard dialog that hosts a PageAskZuordnung, runs in finish mode and uses the page
 * caption as its title. The static Recursions counter is raised and lowered by the page's
 * new-district button around a nested command. Each dialog loaded while the counter is above zero
 * is shifted down and right, so stacked dialogs do not sit exactly on top of each other. On
 * closing, the page is deactivated before the form's own closing logic runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Localization;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.UI.Controls;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Controls.Buttons;
using Resources = BriveVik.Easymap.Aggregation.Properties.Resources;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs
{
    /// <summary>
    /// Summary description for DlgAskZuordnung.
    /// </summary>
    public class DlgAskZuordnung : WizardDialog
    {
        /// <summary>
        /// The page is public so callers can set its question type, structure and key before the
        /// dialog is shown.
        /// </summary>
        public PageAskZuordnung PageAskZuordnung = new PageAskZuordnung();

        /// <summary>
        /// For every recursion based on moving the forms do not disturb each other.
        /// </summary>
        static internal int Recursions = 0;
        /// <summary>
        /// Pixel shift per nesting level on both axes. Example: with Recursions == 2 the form moves
        /// 40 px right and 40 px down.
        /// </summary>
        const int OffsetPerRecursion = 20;

        public DlgAskZuordnung()
        {
            Pages.Add(PageAskZuordnung);
            UsePageCaptionAsTitle = true;
            WizardMode = WizardModes.Finish;
            CaptionXamlImageDefinition = Resources.ZuordnungMarkierungXaml;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The shift is applied after base.OnLoad. A dialog opened with no nesting (Recursions
            // 0) keeps the location it already has.
            if (Recursions > 0)
            {
                System.Drawing.Point loc = this.Location;
                loc.Offset(OffsetPerRecursion * Recursions, OffsetPerRecursion * Recursions);
                this.Location = loc;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The page is deactivated before base.OnClosing runs, so this happens even if a
            // Closing handler later cancels the close.
            PageAskZuordnung.Deactivate();
            base.OnClosing(e);
        }
    }
}
