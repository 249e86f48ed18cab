/*
 * Starts a browser-based data selection from the map and optionally imports its result. Execution
 * turns the current selection into a WGS84 polygon: a mask provider is looked up on the page's
 * selection target, or else on the single selected object of the map container, and its mask is
 * reprojected when needed. That polygon becomes a QueryModel handed to frmBrowser together with
 * the license key and a hash derived from it. If the dialog returns OK and the user confirms, the
 * returned cart and selection IDs seed an import wizard. With no usable selection, the user is
 * first asked whether to continue without one.
 */
using BriveVik.B2BSelect.Models;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Data.Providers.Gartavel.EMPlugin.Commands.Internal;
using BriveVik.Data.Providers.Gartavel.EMPlugin.Commands.Internal.Views;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using BriveVik.Services.GeoJson;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using LG = BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer;
using WC = BriveVik.WindowlessComponents.WindowlessContainer;

using res_B2BSelect = BriveVik.Data.Providers.Gartavel.Properties.Resources;

namespace BriveVik.Data.Providers.Gartavel.EMPlugin.Commands
{
    using static Properties.Resources;
    using System = global::System;
    using Model = BriveVik.B2BSelect.Models;

    internal class CommandStartB2BSelect : CommandB2BSelectBase
    {
        public static string SolidCaption = CommandStartB2BSelectCaption;
        public CommandStartB2BSelect() : base(SolidCaption + "...")
        {
        }

        protected override string GetXamlImageContent()
            => res_B2BSelect.icon_shop;

        /// <summary>
        /// Read from the application license on every access, with no caching, so both enablement
        /// and form creation see the current key.
        /// </summary>
        internal static string LicenseKey
        {
            get
            {
                var info = Easymap.App.EMApplication.Current.GetLicenseInfo(null);
                return info.LicenseKey;
            }
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            // Narrows the base decision: even a NotPro command with a calling window stays
            // disabled while no license key is present.
            Enabled &= !string.IsNullOrEmpty(LicenseKey);
        }

        public WC CurrentSelectionTarget
            => Document?.ActivePage?.MapContainer?.SelectionTarget;

        /// <summary>
        /// Walks the container to find a mask provider: the container itself, a geographic layer's
        /// logical layer, or recursively a compound layer's main child. For example, a compound
        /// layer whose main child is a geographic layer yields that layer's logical layer if it
        /// implements IMaskProvider; anything else gives null.
        /// </summary>
        private static BriveVik.Maps.Providers.Masks.IMaskProvider FindMaskProvider(WC wcon)
        {
            if (wcon == null)
                return null;
            if (wcon is BriveVik.Maps.Providers.Masks.IMaskProvider mp)
                return mp;
            if (wcon is GeographicLayer gl)
                return gl.LogicalLayer as BriveVik.Maps.Providers.Masks.IMaskProvider;
            if (wcon is CompoundLayer cl)
                return FindMaskProvider(cl.MainChild as WC);
            return null;
        }

        private static IInvariantMaskProvider FindInvariantMaskProvider(BriveVik.WindowlessComponents.IWindowlessHost host)
        {
            if (host == null)
                return null;
            // Only a single selected object counts; zero or several selected objects return null.
            if (host.SelectedObjects.Count == 1)
                return host.SelectedObjects.First() as IInvariantMaskProvider;
            return null;
        }

        public IMaskProvider CurrentMaskProvider
            => FindMaskProvider(CurrentSelectionTarget);

        public IInvariantMaskProvider CurrentInvariantMaskProvider
            => FindInvariantMaskProvider(Document?.ActivePage?.MapContainer);

        /// <summary>
        /// Passes the keys of the selected virtual children to the mask provider.
        /// CurrentSelectionTarget is non-null here whenever CurrentMaskProvider found a provider
        /// through it.
        /// </summary>
        private IEnumerable<object> GetSelection()
            => CurrentSelectionTarget.Control.SelectedObjects.OfType<IVirtualChild>().Select(_vc => _vc.Key);

        private IMask GetCurrentMask()
        {
            // The selection-target provider takes precedence; the invariant provider on the map
            // container is consulted only when the first lookup gives null.
            switch (CurrentMaskProvider)
            {
                case null:
                    break;
                case var provider:
                    return provider.GetMask(GetSelection());
            }

            switch (CurrentInvariantMaskProvider)
            {
                case null:
                    break;
                case var provider:
                    return provider.GetMask();
            }

            return null;
        }

        public PolyPolygonF CurrentSelectionWgs84
        {
            get
            {
                PolyPolygonF selectionPolygon = null;
                switch (GetCurrentMask())
                {
                    // A mask that is null, empty or lacks projection settings falls through and
                    // leaves the result null, which execution treats as no selection.
                    case IMask mask when mask.Mask != null && !mask.Mask.IsEmpty && mask.ProjectionSettings != null:
                        switch (mask)
                        {
                            case var m when ProjectionComparer.Instance.Equals(m.ProjectionSettings, SpatialReference.LatLonWGS84):
                                selectionPolygon = mask.Mask;
                                break;

                            // Other projections are converted through the shared projection cache,
                            // which transforms every point of the mask into WGS84
                            // latitude/longitude.
                            case var m:
                                var transformation = ProjectionCache.Instance.Get(m.ProjectionSettings, SpatialReference.LatLonWGS84);
                                selectionPolygon = m.Mask.Transform((PointArrayFTransformation)transformation.Transform);
                                break;
                        }
                        break;
                }

                return selectionPolygon;
            }
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            var parentWindow = executeArgs.GetParentWindow();
            if (parentWindow == null)
                return;

            var selectionPolygon = CurrentSelectionWgs84;
            switch (selectionPolygon)
            {
                // The prompt appears only for a null polygon; choosing to continue proceeds with
                // that null polygon, which yields a query without a spatial part.
                case null when HandleNoSelectionShowUI(executeArgs.GetParentWindow()) != DialogResult.OK:
                    return;
            }

            MultiPolygon selectionServicePolygon = GeometryConversion.ToServiceMultiPolygon(selectionPolygon);
            QueryModel query = GetQueryModel(selectionServicePolygon);

            // The form is disposed only when the method ends, after the awaited import, because
            // PerformAutoImportAsync still reads its cart and selection IDs.
            using var frm = CreateForm(parentWindow, query);
            DialogResult diagResult = frm.ShowDialog(parentWindow);
            switch (diagResult)
            {
                case DialogResult.OK:
                    await PerformAutoImportAsync(parentWindow, frm);
                    break;
            }
        }
        /// <summary>
        /// Throws InvalidOperationException when there is no license key; OnUpdate normally keeps
        /// the command disabled then, but the key is read again here.
        /// </summary>
        private frmBrowser CreateForm(IWin32Window parentWindow, QueryModel query)
        {
            string LicenseKey = CommandStartB2BSelect.LicenseKey;
            if (string.IsNullOrEmpty(LicenseKey))
                throw new InvalidOperationException();

            var frm = new frmBrowser();
            frm.ShowInTaskbar = false;
            frm.Icon = (Document.MainForm as Form)?.Icon;
            frm.DialogResult = DialogResult.Cancel;
            frm.Text = SolidCaption;

            if (parentWindow is Control c)
                frm.Size = c.Size.Scale(new SizeF(0.8f, 0.8f));

            frm.Selection = query;
            frm.Username = LicenseKey;

            // The password given to the page is the Base64 of a SHA-256 hash over the username
            // joined to a fixed suffix, so it derives from the license key alone.
            var sha256 = SHA256.Create();
            var hashedtext = sha256.ComputeHash(Encoding.UTF8.GetBytes(frm.Username + ";<PASSWORD_SALT>"));
            frm.Password = Convert.ToBase64String(hashedtext, Base64FormattingOptions.None);
            return frm;
        }

        private QueryModel GetQueryModel(BriveVik.Services.GeoJson.MultiPolygon selectionPolygon)
        {
            // Each query gets a new GUID. The spatial filter is added only when a polygon exists,
            // as one polygon item wrapping the whole multipolygon.
            var query = new QueryModel()
            {
                descr = res_B2BSelect.Auswahl,
                guid = Guid.NewGuid().ToString()
            };

            if (selectionPolygon != null)
            {
                query.spatial = new SpatialSelect();
                query.spatial.polygons = new[]
                {
                    new PolygonItem()
                    {
                        geometry = selectionPolygon
                    }
                };
            }

            return query;
        }

        private DialogResult HandleNoSelectionShowUI(IWin32Window parentWindow)
        {
            // Shows a one-page finish-mode wizard whose two options carry Cancel and OK as their
            // results; only OK lets execution go on.
            using var dialog = new BriveVik.Common.Controls.Wizard.WizardDialog();
            dialog.Title = SolidCaption;
            dialog.CaptionXamlImageDefinition = GetXamlImageContent();
            dialog.ApplyPageImage = false;
            dialog.WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.Finish;

            var page1 = new BriveVik.Common.Controls.Buttons.PageCommandLink();
            page1.Caption = SolidCaption;
            page1.Description = CommandStartB2BSelect_Hdr_KeineDatenauswahl;
            page1.SetNextOnClick();

            page1.AddOption(BriveVik.Common.Resources.TextCancel, CommandStartB2BSelect_Opt_Abbrechen, null, null, false, DialogResult.Cancel);
            page1.AddOption(BriveVik.Common.Resources.TextContinue, CommandStartB2BSelect_Opt_Fortfahren, null, null, false, DialogResult.OK);

            dialog.Pages.Add(page1);
            dialog.Size = page1.GetPreferredSize(new Size(400, 200));
            dialog.AcceptButton = dialog.AbbrechenButton;
            DialogResult diagResult = dialog.ShowDialog(parentWindow);

            return diagResult;
        }

        private async Task PerformAutoImportAsync(IWin32Window parent, frmBrowser frm)
        {
            // Shows the count reported by the browser page in the question. Only Yes starts the
            // import, seeded with the returned cart and selection IDs.
            switch (MessageBox.Show(string.Format(FrageDatenImportieren, frm.Count), SolidCaption, MessageBoxButtons.YesNo))
            {
                case DialogResult.Yes:
                {
                    B2BSelectDataProvider dp = B2BSelectDataProvider.InitWithIds((frm.CartID, frm.SelectionID));
                    DocumentHelper.ShowImportWizardArgs importArgs = new DocumentHelper.ShowImportWizardArgs(parent, Document, false, dp);
                    await DocumentHelper.RunImportWizardAsync(importArgs);
                    break;
                }
            }
        }
    }
}
