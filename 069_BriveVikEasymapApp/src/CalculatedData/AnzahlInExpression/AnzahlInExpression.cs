/*
 * Lets the user configure a calculated-column function and turns that configuration into an
 * expression string. EditStatement first checks that the document has at least one usable target
 * and at least one symbol analysis layer. It then creates Settings on the first edit and passes
 * them to Edit, which runs a one-page wizard and writes the choices back into that same settings
 * object. If the result holds a target layer, a symbol analysis layer and a key column tag,
 * GetExpression formats them as bracketed arguments. Settings are persisted through ReadXml and
 * WriteXml under the element name "Settings".
 */
using System;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using BriveVik.Easymap.App.CalculatedData.AnzahlInExpression.EditHelper;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.CalculatedData.Geographic;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Resources = BriveVik.Easymap.App.Properties.Resources;

namespace BriveVik.Easymap.App.CalculatedData.AnzahlInExpression
{
	public class AnzahlInExpression : ExpressionFunctionBase, IEMDocumentProperty
	{
		/// <summary>
		/// The parameterless constructor leaves Document null, and EditStatement and Edit both
		/// dereference Document, so it must be assigned before either is called.
		/// </summary>
		public AnzahlInExpression()
		{
		}
		public AnzahlInExpression(EMDocument document)
		{
			this.Document = document;
		}

		public EMDocument Document { get; set; }

		public override string ExpressionName
		{
			get { return "AnzahlInExpression"; }
		}

		public override IImage GetIcon(IconProviderArgs args)
		{
			AnzahlInExpressionColumnFactory factory = new AnzahlInExpressionColumnFactory();
			return factory.GetIcon(args);
		}

		public override string Caption
		{
			get
			{
				return CalculatedData_Geographic_Resources.AnzahlElementeInColumnDefCaption;
			}
		}
		public override bool SerializeSettings
		{
			get { return true; }
		}

		public override bool ShowDefaultDialog
		{
			get { return false; }
		}
		public override bool UseDefaultCaption
		{
			get { return false; }
		}

		/// <summary>
		/// Returns every SymbolAnalysisLayer the document's node manager finds; EditStatement uses
		/// it for the emptiness check and Edit uses it for the fallback default.
		/// </summary>
		public static IEnumerable<SymbolAnalysisLayer> GetSymbolLayers(EMDocument doc)
		{
			return doc.NodeManager.FindByType<SymbolAnalysisLayer>().Select(c => c);
		}
		/// <summary>
		/// A component qualifies as a target exactly when the layer factory can supply an
		/// IAnzahlInTarget implementation for it.
		/// </summary>
		public static bool CanUseAsTarget(WindowlessComponent wc)
		{
			IAnzahlInTarget implementation=AnzahlInLayerFactory.GetImplementation(wc);
			return implementation != null;
		}

		public static IEnumerable<WindowlessComponent> GetTargets(EMDocument doc)
		{
			return doc.NodeManager.FindByType<WindowlessComponent>().Where(c => CanUseAsTarget(c));
		}

		public AnzahlInSettings Settings { get; set; }
		/// <summary>
		/// Works on the passed settings in place. The preselection of TargetLayer and
		/// SymbolAnalysisLayer happens before the dialog opens, so those defaults stay in settings
		/// even when the user cancels.
		/// </summary>
		public DialogResult Edit(IWin32Window wndParent, ILTComponent dataSource, AnzahlInSettings settings, ExpressionFunctionArgs args, bool isNewExpression)
		{
			var tab = dataSource.ToDataSource();

			AnzahlInExpressionPage page = new AnzahlInExpressionPage();
			AnzahlInController controller = new EditHelper.AnzahlInController(Document, AnalyseGeocoderDefinitionRanges.SelectedRegion,KopplungTypes.Anchor);
			// Tables that depend on the edited data source are excluded, and the table filter
			// below admits only the data source itself.
			controller.ExcludeTablesDependingOn = tab;
			FilteredEditingController editingController = new FilteredEditingController(controller);
			editingController.LayerFilter = LayerFilter;
			editingController.TableFilter = (tabelle) => (tabelle == dataSource);
			page.AnalysisEditingController = editingController;
			page.Caption = CalculatedData_Geographic_Resources.PageCaptionGebietsebene;
			page.Description = CalculatedData_Geographic_Resources.EditAnzahlElemsPage1Descr;

			GeographicArea map = null;
			// With no target yet, the map comes from the preselection helper on the active page's
			// map container, and the target defaults to the first entry of settings.Targets, which
			// may be null.
			if (settings.TargetLayer == null)
			{
				map = EditorPreselectionHelper.GetInitialMap((IAnalysisEditingController)page.AnalysisEditingController, (WindowlessContainer)((WindowlessHostControl)Document.ActivePage.MapContainer).Root);
				settings.TargetLayer = settings.Targets.FirstOrDefault();
			}
			else
			{
				map = settings.TargetLayer.FindTypedParent<GeographicArea>();
			}

			// Default symbol layer: the first one inside the chosen map, falling back to the first
			// one anywhere in the document.
			if (settings.SymbolAnalysisLayer == null)
			{
				var reference = map.FindByType<SymbolAnalysisLayer>().Select(c => c as SymbolAnalysisLayer).FirstOrDefault();
				settings.SymbolAnalysisLayer = reference;
				if (settings.SymbolAnalysisLayer == null)
				{
					settings.SymbolAnalysisLayer = GetSymbolLayers(Document).FirstOrDefault();
				}
			}

			page.DataSource = dataSource;
			var koppl = new MapBoundGeocoderDefinition();
			koppl.DataSource = dataSource;
			// The stored key tag is resolved to a column only when the data source converts to a
			// table.
			if (tab != null)
				koppl.BoundColumn = tab.Columns.FromTag(settings.KeyColumnTag);

			// This converter maps the target to a GeographicLayer for the selector; the same
			// instance maps the chosen layer back after OK.
			PseudoGeographicLayerConverter converter = new EditHelper.PseudoGeographicLayerConverter(page.AnalysisEditingController);
			koppl.Layer = converter.ConvertToGeographicLayer(settings.TargetLayer);

			bool selectKopplung = isNewExpression;

			// Existing expressions show their current binding and make sure its row value exists;
			// new ones start empty and open the binding selection below instead.
			if (!selectKopplung)
			{
				page.KopplungDefinition = koppl;
				page.AnalysisEditingController.EnsureExistsRowValue(koppl);
			}


			page.SymbolAnalysisLayer = settings.SymbolAnalysisLayer;
			page.AvailableSymbolAnalysisLayers = settings.SymbolAnalysisLayers;

			page.CountVisiblesOnly = settings.CountVisiblesOnly;

			page.EnableEditCaption = args?.EditCaption ?? false;
			page.ColumnCaption = args?.Caption;

			if (selectKopplung)
				page.SelectKopplung();

			WizardDialog wizard = new WizardDialog();
			wizard.ConstantHeader = true;
			wizard.Title = CalculatedData_Geographic_Resources.AnzahlElementeInSpalteEditorTitle;
			wizard.Caption = wizard.Title;
			wizard.Description = CalculatedData_Geographic_Resources.AnzahlElementeInSpalteEditorDescription;
			wizard.CaptionXamlImageDefinition = CalculatedData_Resources.AnzahlElementeInXaml;
			wizard.WizardMode = WizardModes.Aktion;
			wizard.SetHelpProvider("AnzahlElementInSpalte");

			wizard.ConstantHeader = false;
			wizard.Pages.Add(page);

			var dialogResult=wizard.ShowDialog(wndParent);
			if (dialogResult == DialogResult.OK)
			{
				// Any binding type other than MapBoundGeocoderDefinition asserts and returns
				// Cancel, leaving the earlier values in settings.
				if (!(page.KopplungDefinition is MapBoundGeocoderDefinition kop))
				{
					TraceHelper.Assert(false);
					return DialogResult.Cancel;
				}
				settings.SymbolAnalysisLayer = (SymbolAnalysisLayer)page.SymbolAnalysisLayer;
				settings.CountVisiblesOnly = page.CountVisiblesOnly;

				// The binding is registered with the document before target and key column are
				// read back from it.
				KopplungHelper.AddKopplung(Document, kop);

				settings.TargetLayer = converter.ConvertFromGeographicLayer(kop.Layer);
				// Starts with the column name; when a table exists and a column is bound, the tag
				// form replaces it.
				settings.KeyColumnTag = kop.BoundColumn?.Name;
				if (tab != null)
				{
					if(kop?.BoundColumn!=null)
					{
						settings.KeyColumnTag = kop.BoundColumn.ToTag();
					}
				}

				if (args != null)
				{
					args.Caption = page.ColumnCaption;
				}
				
			}

			return dialogResult;
		}

		/// <summary>
		/// Checks run in order, so a ShapeOutputLayer is accepted and an AnalysisGeographicLayer is
		/// rejected before its logical layer is examined. A logical layer that is both decoration
		/// and area is rejected because the decoration check comes first. Anything unmatched is
		/// rejected.
		/// </summary>
		static bool LayerFilter(GeographicLayer gl)
		{
			var logicalLayer = gl.LogicalLayer;
			if (gl is ShapeOutputLayer)
				return true;
			if (gl is AnalysisGeographicLayer)
				return false;
			if (logicalLayer is ILogicalDeadBorderLayer)
				return false;
			if (logicalLayer is ILogicalDecorationLayer)
				return false;
			if (logicalLayer is ILogicalAreaLayer)
				return true;
			if (logicalLayer is ILogicalPointLayer)
				return true;
			if (logicalLayer is ILogicalBorderLayer)
				return true;

			if (logicalLayer is LogicalLayerOnVirtualChildProvidingLayer)
				return true;

			return false;
		}

		public override DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args)
		{
			if (GetTargets(this.Document).IsEmpty() || GetSymbolLayers(this.Document).IsEmpty())
			{
				System.Windows.Forms.MessageBox.Show(wndParent.ToWin32(), CalculatedData_Geographic_Resources.ErrAnzahlElementeIn, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return DlgResult.Cancel;
			}
			bool isNewExpression = false;
			if (Settings == null)
			{
				Settings = new AnzahlInSettings();
				isNewExpression = true;
			}
				

			Settings.Document = Document;
			// Normalizes the stored key tag by resolving it against the data source's columns and
			// converting the result back to a tag.
			Settings.KeyColumnTag = args.DataSource.Columns.FromTag(Settings.KeyColumnTag).ToTag();
			var res=Edit(wndParent.ToWin32(),args.DataSource, Settings, args,isNewExpression);
			// A non-OK dialog result is cast directly to DlgResult and returned.
			if (res != DialogResult.OK)
				return (DlgResult)res;
			// All three parts are required for a valid expression; otherwise the edit ends with
			// Cancel and a message appears only when debug features are on.
			if (Settings.TargetLayer == null || Settings.SymbolAnalysisLayer==null || string.IsNullOrEmpty(Settings.KeyColumnTag))
			{
				if (GlobalConfig.DebugFeatures)
					TraceHelper.DisplayError(wndParent, null, "DEUBG: Keine Referenzebene gewählt", true);
				return DlgResult.Cancel;
			}
			args.Expression = GetExpression(Settings);
			return DlgResult.OK;
		}

		/// <summary>
		/// Requires a non-null TargetLayer, SymbolAnalysisLayer and KeyColumnTag. For example, key
		/// caption Key, layer path A/B, symbol path S/T and CountVisiblesOnly false give
		/// Name([Key],[A/B],[S/T]); with true, ",true" is appended before the closing parenthesis.
		/// </summary>
		public static string GetExpression(AnzahlInSettings settings)
		{
			string layerPath = settings.TargetLayer.Path;
			string keyColumnTag = settings.KeyColumnTag.ToTagCaption();
			string symboleAnalysenpeltenPath = settings.SymbolAnalysisLayer.Path;
			var countVisiblesOnly = XmlConvert.ToString(settings.CountVisiblesOnly);

			if (!settings.CountVisiblesOnly)
				return Resources.AnzahlInExpressionName + "([" + keyColumnTag + "],[" + layerPath + "],[" + symboleAnalysenpeltenPath + "])";
			else
				return Resources.AnzahlInExpressionName + "([" + keyColumnTag + "],[" + layerPath + "],[" + symboleAnalysenpeltenPath + "]," + countVisiblesOnly + ")";
		}
		/// <summary>
		/// The element name "Settings" must match the name WriteXml uses; the current Settings
		/// value is passed to the read call together with that name.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			helper.ReadElements(null);

			Settings = (AnzahlInSettings)helper.Read("Settings", Settings);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			helper.Write("Settings", Settings, null);
		}
	}
}
