/*
 * Finds elements of a point structure that lie at the same position and can show them on a map as
 * an analysis. OnExecuteAsync first fills in missing settings through AskMissingProps, a wizard
 * that edits display options on a _Properties copy; Apply writes them back. Then, inside one undo
 * action, it builds a data-collect view that joins the point structure with itself on the
 * longitude column and filters for equal latitude. It can also add each element's assignment in a
 * chosen aggregation structure. If a target layer was chosen, InsertAnalysis puts a magenta symbol
 * analysis of that view on it. Struktur is restored after every run, so a structure picked in the
 * wizard applies to that run only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using BriveVik.Common.Collections;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Components.PointStructures;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Aggregation.UI.Dialogs.Zuordnungsvergleich;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Aggregation.Elements.PointStructures;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.Classify;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Size = System.Drawing.Size;

namespace BriveVik.Easymap.Aggregation.Commands
{
	[Category("04s_Bearbeiten_Kunden_Erw")]
	[CommandOrdinal(0)]
	class CommandAufeinanderliegendeKundenZeigen : GeographicStructureCommand
	{
		/// <summary>
		/// The caption is the editing category plus the command caption with "..." appended, since
		/// execution may open the wizard.
		/// </summary>
		public CommandAufeinanderliegendeKundenZeigen(Maps.Providers.IGeographicStructure astSrc, App.Doc.EMDocument doc)
			: base(astSrc, doc, ToCmdName(global::BriveVik.Easymap.Aggregation.Commands.Command_Resources.Kat_Bearbeiten, PointStructures.PointStructureCommand_Resources.CommandAufeinanderliegendeKundenZeigenCaption + "..."))
		{
		}

		/// <summary>
		/// Aggregation structure whose assignments are shown next to both elements of a pair;
		/// OnExecuteAsync puts the previous value back after each run.
		/// </summary>
		public EMAggregationStructureComponent Struktur { get; set;

		}

		/// <summary>
		/// When set and Struktur yields assignment columns, only pairs whose two elements are
		/// assigned differently are kept.
		/// </summary>
		public bool NurUnterschiede { get; set;

		}

		public string TableCaption { get; set;

		}

		/// <summary>
		/// Layer that receives the symbol analysis; null means no analysis is inserted.
		/// </summary>
		public WindowlessComponents.Special.Predefined.GeographicLayer ShowAnalysisForLayer { get; set;

		}

		/// <summary>
		/// Chooses the operator of the filter on the second number: false ("&lt;") keeps each pair
		/// once, true ("&lt;&gt;") keeps both orderings.
		/// </summary>
		public bool ShowBothOfPair { get; set;

		}

		/// <summary>
		/// Property-grid copy of the command's display options: the constructor reads them from the
		/// command, the wizard page edits the copy, and Apply writes them back only after the
		/// dialog was confirmed.
		/// </summary>
		[DefaultResourceClass(typeof(global::BriveVik.Easymap.Aggregation.Commands.Command_Resources))]
		class _Properties
		{
			/// <summary>
			/// Runs once before the first instance is built, so the provider has the type
			/// registered before any grid reads it.
			/// </summary>
			static _Properties()
			{
				LtPropertySpecTypeDescriptionProvider.Register(typeof(_Properties));
			}

			public _Properties(CommandAufeinanderliegendeKundenZeigen cmd)
			{
				this.m_cmd = cmd;
				this.NurUnterschiede = m_cmd.NurUnterschiede;
				this.TableCaption = m_cmd.TableCaption;
				// The checkbox starts ticked exactly when the command already has a target layer.
				this.InsertAnalysis = m_cmd.ShowAnalysisForLayer != null;
				this.ShowAnalysisForLayer = m_cmd.ShowAnalysisForLayer;
			}

			public void Apply()
			{
				this.m_cmd.NurUnterschiede = this.NurUnterschiede;
				this.m_cmd.TableCaption = this.TableCaption;
				// Unticking the checkbox discards the chosen layer, so InsertAnalysis later skips
				// the analysis.
				this.m_cmd.ShowAnalysisForLayer = this.InsertAnalysis
				  ? this.ShowAnalysisForLayer
				  : null;
			}


			[CategoryRes("Tabelle", 5)]
			[LTPropertyRes("NurUnterschiedlichZugeordneteZeigen", Order = 11, Condition = "ShowNurUnterschiede")]
			[TypeConverter(typeof(BoolDefaultTypeConverter))]
			public bool NurUnterschiede { get; set;

			}

			/// <summary>
			/// Referenced by the Condition of NurUnterschiede; true when at least one directly
			/// dependent aggregation structure exists.
			/// </summary>
			bool ShowNurUnterschiede
			{
				get
				{
					return this.m_cmd.AvailableStructures.FirstOrDefault() != null;
				}
			}



			[CategoryRes("Tabelle", 5)]
			[LTPropertyRes("BezeichnungDerTabelle", Order = 10)]
			public string TableCaption { get; set;

			}

			public System.Collections.IEnumerable KoppelnMitEnumerator
			{
				get
				{
					return LayerFinder.GetLayersFor(this.m_cmd.GeographicStructure, this.m_cmd.Document);
				}
			}

			/// <summary>
			/// True only for layers whose logical layer is a point-structure layer built on this
			/// command's structure; any other or null logical layer gives false.
			/// </summary>
			bool IsBasedOnPointStructure(WindowlessComponents.Special.Predefined.GeographicLayer gl)
			{
				PointStructureLogicalPointLayer pstruct = gl.LogicalLayer as PointStructureLogicalPointLayer;
				return pstruct != null && pstruct.PointStructure == this.m_cmd.GeographicStructure;
			}

			/// <summary>
			/// Candidates for ShowAnalysisForLayer, named in its WindowlessComponentEnumerator
			/// attribute: every GeographicLayer of the document that IsBasedOnPointStructure
			/// accepts.
			/// </summary>
			public System.Collections.IEnumerable ShowAnalysisForLayerEnumerator
			{
				get
				{
					return this.m_cmd.Document.NodeManager.FindByType<WindowlessComponents.Special.Predefined.GeographicLayer>(false)
					  .Where(delegate(GeographicLayer gl) { return IsBasedOnPointStructure(gl); });
				}
			}



			/// <summary>
			/// RefreshProperties.All makes the grid re-read all properties when this toggles, so
			/// the entry conditioned on InsertAnalysis follows at once.
			/// </summary>
			[CategoryRes("Karte", 2)]
			[LTPropertyRes("AlsAnalyseDarstellen", Order = 30)]
			[RefreshProperties(RefreshProperties.All)]
			[TypeConverter(typeof(BoolDefaultTypeConverter))]
			public bool InsertAnalysis { get; set;

			}

			[CategoryRes("Karte", 2)]
			[TypeConverter(typeof(WindowlessTypedComponentConverter<WindowlessComponents.Special.Predefined.GeographicLayer>))]
			[LTPropertyRes("InKarte", Order = 31, Condition = "InsertAnalysis")]
			[WindowlessComponentEnumerator("ShowAnalysisForLayerEnumerator")]
			public WindowlessComponents.Special.Predefined.GeographicLayer ShowAnalysisForLayer { get; set; }




			CommandAufeinanderliegendeKundenZeigen m_cmd;
		}

		/// <summary>
		/// Returns the first column whose innermost column is cInnermost, or null if none matches.
		/// </summary>
		static global::BriveVik.Data.Common.Column GetColumnForInnermostColumn(IEnumerable<global::BriveVik.Data.Common.Column> cols, global::BriveVik.Data.Common.Column cInnermost)
		{
			return cols.Where(c => c.InnerMostColumn == cInnermost).FirstOrDefault();
		}

		/// <summary>
		/// Returns s unchanged once it is found as a public property of PointStructureElement; for
		/// an unknown name GetProperty returns null and the call throws NullReferenceException.
		/// </summary>
		static string SafeGetPointStructureTableColumName(string s)
		{
			return typeof(PointStructureElement).GetProperty(s).Name;
		}
		/// <summary>
		/// Each point-structure row appears as source 1 and source 2, joined on equal longitude.
		/// The filters keep rows with equal, non-zero latitude and differing numbers, so each row
		/// is a pair of elements at one position. Example with ShowBothOfPair false: elements 3 and
		/// 5 at one place give only the row 5/3, because 3/5 and the self-matches 3/3 and 5/5 fail
		/// the less-than filter. The view is then named uniquely, created in the document and given
		/// a table view.
		/// </summary>
		async Task<InsertAbfrageContext> InsertAbfrageAsync()
		{
			EMPointStructure ltcGeographicStructure = this.GeographicStructure as EMPointStructure;
			if (ltcGeographicStructure == null)
				throw new NotSupportedException();
			string sStation2LonSpaltenName = SafeGetPointStructureTableColumName("LocationLonProperty");
			string sStation2LatSpaltenName = SafeGetPointStructureTableColumName("LocationLatProperty");
			string BasisnummerSpaltenName = SafeGetPointStructureTableColumName("Key");
			EMView vw = new EMView(this.Document);
			vw.ViewMode = ViewMode.DataCollect;
			vw.ViewManager = Document.ViewManager;
			IViewEditorHost edhost = vw.CreateViewEditorHost();
			BriveVik.Data.Common.Views.SourceItem s = new BriveVik.Data.Common.Views.SourceItem(ltcGeographicStructure);
			// Suffixes 1 and 2 keep the two copies of the same source apart in the view.
			s.DataSourceCaption = ltcGeographicStructure.Caption + "1";
			s.View = vw;
			edhost.SelectedSourceItems.Add(s);

			BriveVik.Data.Common.Views.SourceItem s2 = new BriveVik.Data.Common.Views.SourceItem(ltcGeographicStructure);
			s2.DataSourceCaption = ltcGeographicStructure.Caption + "2";
			s2.View = vw;
			edhost.SelectedSourceItems.Add(s2);

			Relation r = new Relation();
			r.Left = s;
			r.LeftKeyColumnName = sStation2LonSpaltenName;
			r.Right = s2;
			r.RightKeyColumnName = sStation2LonSpaltenName;
			r.Type = JoinMode.Using;
			edhost.Relations.Add(r);

			ColumnDefinition cdBasisnummer = edhost.AddColumnDefinition(s, BasisnummerSpaltenName);
			cdBasisnummer.Caption = Command_Resources.Nummer + "1";


			ColumnDefinition cdBasisnummer2 = edhost.AddColumnDefinition(s2, BasisnummerSpaltenName);
			cdBasisnummer2.Caption = Command_Resources.Nummer + "2";

			string op = this.ShowBothOfPair ? "<>" : "<";
			// The filter refers to the first number column by its caption, so that caption must be
			// set before this line.
			cdBasisnummer2.Filter[0] = String.Format("{0}[{1}]", op, cdBasisnummer.Caption);

			ColumnDefinition cdLat = edhost.AddColumnDefinition(s, sStation2LatSpaltenName);
			cdLat.Caption = Command_Resources.Lat + "1";
			cdLat.Visible = false;
			// The latitude columns are hidden and only filter: rows with latitude 0.0 are dropped
			// here, and the next column requires the second latitude to equal the first.
			cdLat.Filter[0] = "<>0.0";

			ColumnDefinition cdLat2 = edhost.AddColumnDefinition(s2, sStation2LatSpaltenName);
			cdLat2.Caption = Command_Resources.Lat + "2";
			cdLat2.Visible = false;
			cdLat2.Filter[0] = string.Format("=[{0}]", cdLat.Caption);


			// Assignment columns are added only when Struktur references its data through an
			// EMDataSourceReference; otherwise the view holds just the numbers and NurUnterschiede
			// has no effect.
			EMDataSourceReference refein = Struktur?.Reference as EMDataSourceReference;
			if (refein != null)
			{
				string prev = null;

				// Pass 0 joins a copy of the reference source to source 1, pass 1 another copy to
				// source 2. Each join uses the point structure's key and the reference's
				// from-column, and adds the to-column as that element's assignment.
				for (int z = 0; z <= 1; ++z)
				{
					BriveVik.Data.Common.Views.SourceItem item = new BriveVik.Data.Common.Views.SourceItem(refein.InvariantDataSource);
					item.DataSourceCaption = refein.InvariantDataSource.Caption + z;
					item.View = vw;
					edhost.SelectedSourceItems.Add(item);

					Relation r1 = new Relation();
					r1.Left = z == 0 ? s : s2;
					r1.LeftKeyColumnName = ltcGeographicStructure.ToDataSource().GetKeyColumnName();
					r1.Right = item;
					r1.RightKeyColumnName = refein.InvariantFromColumnName;
					r1.Type = JoinMode.Using;
					edhost.Relations.Add(r1);

					ColumnDefinition cdStructBasis = edhost.AddColumnDefinition(item, refein.InvariantToColumnName);
					cdStructBasis.Caption = string.Format(Command_Resources.Fmt_AZuB, Struktur.GetEntityName(EntityNameArgs.Singularized), z == 0 ? cdBasisnummer.Caption : cdBasisnummer2.Caption);

					// In pass 1 the second element's assignment must differ from the first's,
					// whose caption prev holds from pass 0, so pairs assigned alike drop out.
					if (this.NurUnterschiede && z == 1)
					{
						cdStructBasis.Filter[0] = string.Format("<>[{0}]", prev);
					}

					prev = cdStructBasis.Caption;
				}
			}

			edhost.UpdateAll();
			DataSource sch = (DataSource)vw.GetList();


			vw.Caption = this.TableCaption;
			// Appends the next name suffix until no view in the document has the caption, so
			// repeated runs do not clash.
			while (Document.ViewManager.Views.FindByCaption(vw.Caption) != null)
				vw.Caption = LTComponentHelper.GetNextName(vw.Caption, false);
			await DocumentHelper.CreateEMViewAsync(this.Document, vw, false);

			GridControl gc = DocumentHelper.CreateTableView(this.Document, vw);


			IDataSource gs = ltcGeographicStructure.GetList() as IDataSource;
			Document.RowStateManager.AddUndoSavepoint();
			Document.RowStateManager.AddRegEntry(vw, ltcGeographicStructure.KeyColumnName, ltcGeographicStructure.Key(), false);
			return new InsertAbfrageContext() { View = vw };
		}

		protected class InsertAbfrageContext
		{
			public EMView View;
		}

		/// <summary>
		/// Sets up the colour classification in magenta, sized like the layer's default point
		/// symbol. Derived commands may override it.
		/// </summary>
		protected virtual void OnInitAnalysis(InsertAbfrageContext ctx, Symbolanalyse analyse)
		{
			var plp = this.ShowAnalysisForLayer.LogicalLayer as PointStructureLogicalPointLayer;
			var psLP = plp?.DefaultStyle as BasicPunctiformStyle;
			// The style size is divided by coordinates per centimetre times the signature scale
			// adaption; without a BasicPunctiformStyle the size falls back to 0.1.
			float scale = this.ShowAnalysisForLayer.GetCoordsPerCm() * this.ShowAnalysisForLayer.GetSignatureScaleAdaption();
			float size = (psLP == null) ? 0.1f : psLP.Size / scale;

			Klassifizierung k = analyse.SymbolanalyseImplementation.KlassifizierungFarbe;
			k.GenerateOpenBounds = true;
			k.GenAequidistant(1, 0, 1);
			k.ApplySizes(size, size);
			k.ApplyColors(BriveVik.Drawing.Color.Magenta, BriveVik.Drawing.Color.Magenta);
			if (psLP?.TransparentImage != null)
			{
				// Cloning gives the first class its own copy of the style's transparent image.
				k.Klassen[0].Tag = psLP.TransparentImage.Clone();
			}


			// The analysis is univariate and expects no first data column; the rest class then
			// takes over the first class's settings.
			TraceHelper.Assert(analyse.DataColumnNames[0] == null);
			k.CopyFirstKlass0ToRestklasse();
		}

		/// <summary>
		/// Adds the analysis only when a layer was chosen and a view exists.
		/// </summary>
		void InsertAnalysis(InsertAbfrageContext ctx)
		{
			if (this.ShowAnalysisForLayer == null)
				return;
			IView vw = ctx.View;
			if (vw == null)
				return;

			Symbolanalyse analyse = new Symbolanalyse();
			analyse.SetUnivariat(true);
			analyse.SymbolanalyseImplementation.AllowModifyUnivariat = false;
			analyse.Caption = vw.Caption;
			analyse.DataSource = vw;
			analyse.Layer = this.ShowAnalysisForLayer;
			// Rows are grouped by the view's first property column.
			analyse.GroupByColumnName = ((ITypedList)vw.GetList()).GetItemProperties(null)[0].Name;
			this.OnInitAnalysis(ctx, analyse);


			analyse.WindowlessComponentFactory = new EMAnalyseLayerFactory(Document);
			AnalyseFactory.InitWithAppDefaults(analyse);
			AnalysisInitializationProcess.AddAnalysisToDoc(analyse, Document);

			// Registers a Sichtbarkeitsweitergabe binding between the chosen layer and the new
			// analysis.
			Bindings.SichtbarkeitsweitergabeBinding.AddSichtbarkeitsweitergabe(this.Document, this.ShowAnalysisForLayer, analyse);
		}


		/// <summary>
		/// Sets the caption of a PageAskVergleich from the two structure captions; other senders or
		/// a missing structure leave it unchanged.
		/// </summary>
		void page_GenerateTableCaptionRequired(object sender, EventArgs e)
		{
			PageAskVergleich page = sender as PageAskVergleich;
			if (page == null || page.Struktur1 == null || page.Struktur2 == null)
				return;

			page.TableCaption = string.Format(Command_Resources.Zuordnungsvergleich0Mit1, page.Struktur1.Caption, page.Struktur2.Caption);
		}

		/// <summary>
		/// Returns early when execution is cancelled or there is no structure. The finally block
		/// closes the undo action and restores Struktur even when building the view throws.
		/// </summary>
		protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) return;

			if (this.GeographicStructure == null)
				return;

			var oldStruktur1 = Struktur;
			if (!AskMissingProps(commandExecuteArgs.GetParentWindow()))
			{
				Struktur = oldStruktur1;
				return;
			}
			this.BeginUndoAction(this.SolidCaption);
			try
			{
				InsertAbfrageContext ctx = await InsertAbfrageAsync();
				if (ctx != null)
				{
					InsertAnalysis(ctx);
				}
			}
			finally
			{
				this.EndUndoAction(false);
				Struktur = oldStruktur1;
			}
		}

		/// <summary>
		/// Aggregation structures that depend directly on this command's structure; Cast throws if
		/// one is not an EMAggregationStructureComponent.
		/// </summary>
		IEnumerable<EMAggregationStructureComponent> AvailableStructures
		{
			get
			{
				return Maps.Aggregation.Physical.StructuralTree.GetDirectDependentLayers(this.GeographicStructure, this.Document.AggregationStructureManager.Strukturen).Cast<EMAggregationStructureComponent>();
			}
		}

		/// <summary>
		/// Returns true at once when Struktur is already set, so the stored display options stay as
		/// they are. Otherwise it needs a parent window, shows the wizard, and returns false on
		/// cancel. With one candidate the structure is taken without asking; with two or more a
		/// choice page comes first; with none Struktur stays null.
		/// </summary>
		bool AskMissingProps(IWin32Window parentWindow)
		{
			if (Struktur != null)
				return true;
			if (parentWindow == null)
				throw new InvalidOperationException("Struktur1 == null oder Struktur2 == null");
			var structs = AvailableStructures.ToArray();
			if (structs.Length == 1)
			{
				this.Struktur = structs[0];
			}

			bool pickStruct = structs.Length > 1;
			// A missing caption gets a default from the pluralized entity name, made unique among
			// the document's views.
			if (this.TableCaption == null)
			{
				string s = string.Format(Command_Resources.Fmt_PositionsgleicheX, this.GeographicStructure.GetEntityName(EntityNameArgs.Pluralized));
				this.TableCaption = Document.ViewManager.GetNextCaptionLocal(s, false);
			}

			WizardDialog dlg = new WizardDialog();
			InitWizardDialog(dlg, GetXamlImageContent(), false);
			dlg.UsePageCaptionAsTitle = false;

			dlg.WizardMode = WizardModes.Basic;
			dlg.SetHelpProvider(this.GetType().Name);

			SelectTypedNodeObjectPage choosePage = new SelectTypedNodeObjectPage(typeof(AggregationStructure), structs.Cast<BriveVik.Common.ComponentModel.ILTComponent>());
			choosePage.Caption = Command_Resources.AuswahlDerAngezeigtenZuordnung;
			choosePage.Description = Command_Resources.MehrereZuordnungenZumVergleichWaehleEine;
			choosePage.CanFinish = true;
			if (pickStruct)
				dlg.Pages.Add(choosePage);

			PageProperties pageProperties = new PageProperties();
			_Properties props = new _Properties(this);
			// Preselects the first matching layer, replacing any layer the command held; with no
			// match it becomes null.
			props.ShowAnalysisForLayer = props.ShowAnalysisForLayerEnumerator.Cast<GeographicLayer>().FirstOrDefault();
			pageProperties.SelectedObject = props;
			pageProperties.Caption = Command_Resources.Darstellungsoptionen;
			pageProperties.Description = Command_Resources.CommandAufeinanderliegendeKundenZeigenDesc;
			dlg.Pages.Add(pageProperties);

			dlg.Size = new Size(580, 450);

			if (dlg.ShowDialog(parentWindow) != DialogResult.OK)
				return false;
			if (pickStruct)
				this.Struktur = choosePage.SelectedObject as EMAggregationStructureComponent;
			// Without a structure no assignment columns exist, so the differences option is
			// cleared before Apply.
			if (this.Struktur == null)
				props.NurUnterschiede = false;
			props.Apply();
			return true;
		}



		protected override string GetXamlImageContent()
		{
			return Command_Resources.AufeinanderliegendeKundenZeigen;
		}
	}
}
