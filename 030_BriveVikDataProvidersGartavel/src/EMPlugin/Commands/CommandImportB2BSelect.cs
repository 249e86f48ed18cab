/*
 * Runs the standard import wizard for the current document with a fresh B2BSelectDataProvider that
 * carries no preselected cart or selection. This differs from the import that
 * CommandStartB2BSelect starts after its browser dialog, which seeds the provider with returned
 * IDs. Enablement comes entirely from the shared base update.
 */
using BriveVik.B2BSelect.Models;
using BriveVik.Common.CommandSupport;
using BriveVik.Data.Common.Winforms;
using BriveVik.Data.Providers.Gartavel.EMPlugin.Commands.Internal.Views;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;

using res_B2BSelect = BriveVik.Data.Providers.Gartavel.Properties.Resources;

namespace BriveVik.Data.Providers.Gartavel.EMPlugin.Commands
{
    using static Properties.Resources;
    using System = global::System;
    using Model = BriveVik.B2BSelect.Models;

    internal class CommandImportB2BSelect : CommandB2BSelectBase
    {
        /// <summary>
        /// Caption without the trailing "..."; the constructor appends that ellipsis for the
        /// command text.
        /// </summary>
        public static string SolidCaption = CommandImportB2BSelectCaption;
        public CommandImportB2BSelect() : base(SolidCaption + "...")
        {
        }

        protected override string GetXamlImageContent()
            => res_B2BSelect.icon_plus;

        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            var provider = new B2BSelectDataProvider();
            var importArgs = new DocumentHelper.ShowImportWizardArgs(commandExecuteArgs.GetParentWindow(), Document, false, provider);
            await DocumentHelper.RunImportWizardAsync(importArgs);
        }
    }
}
