/*
 * Runs a command that opens a browser dialog for ordering data inside the current map selection.
 * The command is enabled only while a license ID and a windowless host are both available. On
 * execute, it turns the current selection into a WGS84 polygon, converts that polygon to the
 * service multipolygon and wraps it in a query model. The form gets that query plus login data
 * derived from the license ID. If there is no usable polygon, the user is first asked whether to
 * go on without one; declining either dialog throws OperationCanceledException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using BriveVik.B2BSelect.Models;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.BitmapHelper;
using BriveVik.Common.Logging;
using BriveVik.Data.Providers.Gartavel.B2BSelect.Commands.Internal;
using BriveVik.Data.Providers.Gartavel.B2BSelect.Commands.Internal.Views;
using BriveVik.Drawing.Winforms;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using BriveVik.Services.GeoJson;
using BriveVik.Services.Licenses;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Data.Providers.Gartavel.B2BSelect.Commands
{
	internal class CommandStartB2BSelect : Command, IIconProvider
	{
		public CommandStartB2BSelect()
			: base(SolidCaption + "...")
		{
		}

		internal string GetXamlImageContent()
		{
			return Providers.Gartavel.Properties.Resources.icon_shop;
		}

		private string GetLicenseKey(IExecutionContext executionContext)
		{
			License lic = executionContext.GetService<License>();
			// Returns null when there is no License service, no LicenseInfo or no ID; a null key
			// disables the command and makes execution return without a dialog.
			return lic?.LicenseInfo?.ID;
		}
		
        public WindowlessContainer GetCurrentSelectionTarget(IExecutionContext executionContext)
		{
			IWindowlessHost wh = GetCurrentWindowlessHost(executionContext);
			return wh?.SelectionTarget;
		}

        private IWindowlessHost GetCurrentWindowlessHost(IExecutionContext executionContext)
		{
			IWindowlessHost result = executionContext.GetService<IWindowlessHost>();
			return result;
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			
			// Both a license ID and a windowless host are needed; PickData reads Enabled right
			// after Update and runs the command only if it is true.
			Enabled = GetLicenseKey(updateArgs.ExecutionContext) != null
				&& GetCurrentWindowlessHost(updateArgs.ExecutionContext) != null;
		}

		/// <summary>
		/// The search is recursive: it tries the container itself, then a geographic layer's
		/// logical layer, then a compound layer's main child, which may itself be a compound layer.
		/// Null or any other type yields null.
		/// </summary>
		private static IMaskProvider FindMaskProvider(WindowlessContainer wcon)
		{
			if (wcon == null)
				return null;

			var mask = wcon as IMaskProvider;
			if (mask != null)
				return mask;

			var l = wcon as GeographicLayer;
			if (l != null)
				return l.LogicalLayer as IMaskProvider;

			var rl = wcon as CompoundLayer;
			if (rl != null)
				return FindMaskProvider(rl.MainChild as WindowlessContainer);

			return null;
		}

		private static IInvariantMaskProvider FindInvariantMaskProvider(IWindowlessHost host)
		{
			if (host == null)
				return null;

			// Only a selection of exactly one object is considered; an empty selection or several
			// selected objects give null.
			if (host.SelectedObjects.Count == 1)
				return host.SelectedObjects.First() as IInvariantMaskProvider;
			
			return null;
		}
		
		public IMaskProvider GetCurrentMaskProvider(IExecutionContext executionContext)
		{
			return FindMaskProvider(GetCurrentSelectionTarget(executionContext));
		}
		
		public IInvariantMaskProvider GetCurrentInvariantMaskProvider(IExecutionContext executionContext)
		{
			return FindInvariantMaskProvider(GetCurrentWindowlessHost(executionContext));
		}

		private IEnumerable<object> GetSelection(IExecutionContext executionContext)
		{
		    IWindowlessHost host = GetCurrentWindowlessHost(executionContext);
			// Only selected virtual children contribute, through their keys; without a host an
			// empty array is returned, so GetMask never gets null from here.
			var selection = host?.SelectedObjects.OfType<IVirtualChild>().Select(_vc => _vc.Key);
		    return selection ?? new object[0];
		}
		
		private IMask GetCurrentMask(IExecutionContext executionContext)
		{
			IMaskProvider maskProvider = GetCurrentMaskProvider(executionContext);
			// A mask provider found on the selection target takes precedence; the single selected
			// invariant provider is tried only when there is none.
			if (maskProvider != null)
				return maskProvider.GetMask(GetSelection(executionContext));
			IInvariantMaskProvider invariantMaskProvider = GetCurrentInvariantMaskProvider(executionContext);
			if (invariantMaskProvider != null)
				return invariantMaskProvider.GetMask();
			return null;
		}
		
		public PolyPolygonF GetCurrentSelectionWgs84(IExecutionContext executionContext)
		{
			var selectionMask = GetCurrentMask(executionContext);
			// A missing mask, a null or empty polygon, or missing projection settings all count as
			// no selection, which triggers the continue-or-cancel prompt in OnExecute.
			if (selectionMask == null || selectionMask.Mask == null || selectionMask.Mask.IsEmpty || selectionMask.ProjectionSettings == null)
				return null;
			// A mask already in lat/lon WGS84 is returned as it is; any other mask is transformed
			// through a cached projection from its own settings to WGS84.
			if (ProjectionComparer.Instance.Equals(selectionMask.ProjectionSettings, SpatialReference.LatLonWGS84))
				return selectionMask.Mask;
			Projection.Projection projection = ProjectionCache.Instance.Get(selectionMask.ProjectionSettings, SpatialReference.LatLonWGS84);
			PolyPolygonF result = selectionMask.Mask.Transform(projection);
			return result;
		}
		
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			IWin32Window parent = executeArgs.GetParentWindow();
			// A missing parent window or license key ends the command quietly, without the
			// OperationCanceledException that the dialog paths throw.
			if (parent == null)
				return;

			string pw = GetLicenseKey(executeArgs.ExecutionContext);
			if (pw == null)
				return;
			
			// Auswahl abgreifen
			var selectedPolygon = GetCurrentSelectionWgs84(executeArgs.ExecutionContext);

			// keine Auswahlmaske?
			if (selectedPolygon == null)
			{
				// Any answer other than OK cancels; continuing leaves the polygon null, so the
				// query is built without a spatial part.
				if (HandleNoSelectionShowUI(executeArgs.GetParentWindow()) != DialogResult.OK)
					throw new OperationCanceledException();
			}

			// Polygon ins Dienstformat wandeln
			var selectionPolygon = GeometryConversion.ToServiceMultiPolygon(selectedPolygon);
			// Conversion returns null only for null input, so a non-null polygon must always yield
			// a non-null multipolygon.
			TraceHelper.Assert(selectedPolygon == null || selectionPolygon != null);

			QueryModel query = GetQueryModel(selectionPolygon);

			using (frmBrowser frm = CreateForm(parent, pw, query))
			{
				DialogResult res = frm.ShowDialog(parent);
				if (res != DialogResult.OK)
					throw new OperationCanceledException();
			}
		}

		private frmBrowser CreateForm(IWin32Window parentWindow, string licenseKey, QueryModel query)
		{
			if (string.IsNullOrEmpty(licenseKey))
				throw new InvalidOperationException();

			frmBrowser frm = new frmBrowser();
			frm.ShowInTaskbar = false;
			var bmp = XamlImageCache.Instance.GetBitmap(GetXamlImageContent(), new BriveVik.Drawing.Size(16, 16), BriveVik.Drawing.Color.White);
			if (bmp != null)
				frm.Icon = BitmapHelper.ToIcon(bmp).ToGDI();
			// The form starts out with Cancel, so closing it without a successful Leave from the
			// page counts as cancelled.
			frm.DialogResult = DialogResult.Cancel;
			frm.Text = SolidCaption;
			Control control = parentWindow as Control;
			// The form's size is derived from the parent only when the parent window is a Control;
			// otherwise the form keeps its default size.
			if (control != null)
			{
				frm.Size = control.Size.Scale(new System.Drawing.SizeF(0.8f, 0.8f));
			}
			frm.Selection = query;
			// The username is the license ID. The password is the Base64 text of the SHA-256
			// digest of the UTF-8 username followed by a fixed suffix, so a 32-byte digest becomes
			// 44 characters. WebScriptingObject.GetLoginData later passes both values to the page.
			frm.Username = licenseKey;
			SHA256 hash = System.Security.Cryptography.SHA256.Create();
			byte[] hashdata = hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(frm.Username + ";<PASSWORD_SALT>"));
			frm.Password = Convert.ToBase64String(hashdata);
			return frm;
		}
		
		private QueryModel GetQueryModel(MultiPolygon selectionPolygon)
		{
			QueryModel query = new QueryModel();
			query.descr = Properties.Resources.Auswahl;
			// Each query gets a fresh GUID and the localized description; spatial stays unset when
			// there is no polygon.
			query.guid = Guid.NewGuid().ToString();
			if(selectionPolygon != null)
			{
				query.spatial = new SpatialSelect();
				// Exactly one polygon item carries the whole multipolygon, holes included.
				query.spatial.polygons = new PolygonItem[1];
				query.spatial.polygons[0] = new PolygonItem();
				query.spatial.polygons[0].geometry = selectionPolygon;
			}
			return query;
		}

		private DialogResult HandleNoSelectionShowUI(IWin32Window parentWindow)
		{
			WizardDialog wiz = new WizardDialog();
			wiz.Title = CommandStartB2BSelect.SolidCaption;
			wiz.CaptionXamlImageDefinition = GetXamlImageContent();
			wiz.ApplyPageImage = false;
			wiz.WizardMode = WizardModes.Greeting;

			PageCommandLink pcl = new PageCommandLink();
			pcl.Caption = SolidCaption;
			pcl.Description = Properties.Resources.CommandStartB2BSelect_Hdr_KeineDatenauswahl;
			pcl.SetNextOnClick();
			// The options carry DialogResult tags, Cancel for aborting and OK for continuing;
			// OnExecute proceeds only on OK.
			pcl.AddOption(
			              global::BriveVik.Common.Resources.TextCancel,
			              Properties.Resources.CommandStartB2BSelect_Opt_Abbrechen,
			              actionTag: DialogResult.Cancel);

			pcl.AddOption(
			              global::BriveVik.Common.Resources.TextContinue,
						  Properties.Resources.CommandStartB2BSelect_Opt_Fortfahren,
			              actionTag: DialogResult.OK);

			wiz.Pages.Add(pcl);

			wiz.Size = pcl.GetPreferredSize(new System.Drawing.Size(400, 200));

			wiz.AcceptButton = wiz.AbbrechenButton;

			try
			{
				DialogResult res = wiz.ShowDialog(parentWindow);
				return res;
			}
			finally
			{
				// The wizard is disposed in finally, so it is released even if ShowDialog throws.
				wiz.Dispose();
			}
		}
		
		/// <summary>
		/// This static field is the shared caption for the command text, the browser form title,
		/// and the wizard title and page caption.
		/// </summary>
		public static string SolidCaption = Providers.Gartavel.Properties.Resources.CommandStartB2BSelectCaption;

		public BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
		{
			// Uses the same icon markup as the form and the wizard, rendered at the requested size
			// and background colour.
			var bmp = XamlImageCache.Instance.GetBitmap(GetXamlImageContent(), args.Size, args.BackColor);
			return bmp;
		}
	}
}
