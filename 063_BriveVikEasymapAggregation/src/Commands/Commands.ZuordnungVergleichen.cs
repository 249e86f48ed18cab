/*
 * Builds a comparison table between the assignment tables of two aggregation structures.
 * OnExecuteAsync gets both structures, showing a wizard page through AskMissingProps when one is
 * missing, and then calls InsertAbfrageAsync. That method creates a new EMView and fills its
 * editor host in one of two ways. Without change reporting it left-joins table 1 onto table 2.
 * With change reporting it builds a union of both tables' keys and assignments, joins it back to
 * each table, and adds a status expression column. NurUnterschiede and VeraenderungenAusweisen are
 * kept in the registry between dialog runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Aggregation.UI.Dialogs.Zuordnungsvergleich;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using System.Runtime.InteropServices;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Kann ein Zuordnungsvergleich zwischen zwei Zuordnungstabellen erzeugt werden.
	/// </summary>
	[Category("12_Tabellen")]
	[CommandOrdinal(0)]
	internal class CommandZuordnungVergleichen : GeographicStructureCommand
	{
		/// <summary>
		/// Ruft ab oder legt fest, ob die identischen Elemente im Vergleich unterdrückt werden sollen.
		/// </summary>
		[DefaultValue(true)]
		public bool NurUnterschiede { get; set; } = true;

		/// <summary>
		/// KoppelungEinrichten starts as true, so the new view is linked to the geographic
		/// structure unless a caller turns it off before executing.
		/// </summary>
		public CommandZuordnungVergleichen(IGeographicStructure astSrc, EMDocument doc) :
			base(astSrc, doc, ToCmdName(Command_Resources.Tabellen, Command_Resources.CommandZuordnungVergleichenDesc + "..."))
		{
			KoppelungEinrichten = true;
		}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.ZuordnungenVergleichen;
		}
		/// <summary>
		/// The registry keys are the class name, "_" and the property name, for example
		/// "CommandZuordnungVergleichen_NurUnterschiede", under the "Settings" section;
		/// LoadSettings reads the same keys.
		/// </summary>
		private void SaveSettings()
		{
			Registry.Default.WriteValue("Settings",
				nameof(CommandZuordnungVergleichen) + "_" + nameof(NurUnterschiede), NurUnterschiede);
			Registry.Default.WriteValue("Settings",
				nameof(CommandZuordnungVergleichen) + "_" + nameof(VeraenderungenAusweisen), VeraenderungenAusweisen);
		}
		private void LoadSettings()
		{
			// The property's current value is passed as the third argument, so before anything is
			// stored the initial defaults (true and false) are what the dialog shows.
			NurUnterschiede = Registry.Default.ReadValue("Settings",
				nameof(CommandZuordnungVergleichen) + "_" + nameof(NurUnterschiede), NurUnterschiede);
			VeraenderungenAusweisen = Registry.Default.ReadValue("Settings",
				nameof(CommandZuordnungVergleichen) + "_" + nameof(VeraenderungenAusweisen), VeraenderungenAusweisen);
		}

		/// <summary>
		/// Returns at once when both structures are already set, so callers that set them in code
		/// never see the dialog, and settings are neither loaded nor saved. Without a parent window
		/// there is nothing to ask with, so a missing structure throws.
		/// </summary>
		private void AskMissingProps(IWin32Window parentWindow)
		{
			if (Struktur1 != null && Struktur2 != null)
				return;
			if (parentWindow == null)
				throw new InvalidOperationException($"{nameof(Struktur1)} == null oder {nameof(Struktur2)} == null");

			WizardDialog dlg = new WizardDialog();
			InitWizardDialog(dlg, GetXamlImageContent(), false);
			dlg.UsePageCaptionAsTitle = true;
			dlg.SetHelpProvider(this.GetType().Name);
			dlg.WizardMode = WizardModes.Preview;

			LoadSettings();

			PageAskVergleich page = new PageAskVergleich();
			page.AlleStrukturen = VergleichbareStrukturen;
			// A structure preset by a caller wins; otherwise the first and second comparable
			// structures are preselected. With exactly two candidates the user can simply confirm.
			page.Struktur1 = Struktur1 != null ? Struktur1 : VergleichbareStrukturen.FirstOrDefault();
			page.Struktur2 = Struktur2 != null ? Struktur2 : VergleichbareStrukturen.Skip(1).FirstOrDefault();
			page.NurUnterschiedeAnzeigen = NurUnterschiede;
			page.VeraenderungenAusweisen = VeraenderungenAusweisen;
			page.Caption = SolidCaption;
			page.Description = Command_Resources.CommandZuordnungVergleichenDlgHint;
			dlg.Pages.Add(page);

			page.GenerateTableCaptionRequired += page_GenerateTableCaptionRequired;
			// Called once by hand so the page already holds a generated caption before the user
			// changes any selection.
			page_GenerateTableCaptionRequired(page, EventArgs.Empty);

			try
			{
				// On cancel the structures stay as they were (possibly null), and OnExecuteAsync
				// stops at its null check.
				if (dlg.ShowDialog(parentWindow) != DialogResult.OK)
					return;
			}
			finally
			{
				page.GenerateTableCaptionRequired -= page_GenerateTableCaptionRequired;
			}
			// The `as` cast yields null for a selection that is not an
			// EMAggregationStructureComponent, which also makes OnExecuteAsync stop.
			Struktur1 = page.Struktur1 as EMAggregationStructureComponent;
			Struktur2 = page.Struktur2 as EMAggregationStructureComponent;
			NurUnterschiede = page.NurUnterschiedeAnzeigen;
			VeraenderungenAusweisen = page.VeraenderungenAusweisen;
			TableCaption = page.TableCaption;
			// Settings are written only after the dialog was confirmed with OK.
			SaveSettings();
		}


		/// <summary>
		/// Regenerates the proposed table name from both structures' captions through the
		/// Zuordnungsvergleich0Mit1 format; it does nothing until both are chosen.
		/// </summary>
		private void page_GenerateTableCaptionRequired(object sender, EventArgs e)
		{
			var page = sender as PageAskVergleich;
			if (page == null || page.Struktur1 == null || page.Struktur2 == null)
				return;
			page.TableCaption = string.Format(Command_Resources.Zuordnungsvergleich0Mit1,
				((ILTComponent)page.Struktur1).Caption, ((ILTComponent)page.Struktur2).Caption);
		}

		/// <summary>
		/// Ruft ab, ob der Befehl sichtbar ist
		/// </summary>
		protected override bool CalcVisible
		{
			get
			{
				// A comparison needs two partners, so the command stays hidden with fewer than two
				// comparable structures.
				return base.CalcVisible && VergleichbareStrukturen.Count() >= 2;
			}
		}




		/// <summary>
		/// Struktur1/Struktur2 are saved first and restored after the run, even one that throws, so
		/// values chosen in the dialog do not stick to this command instance and the next run asks
		/// again.
		/// </summary>
		protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;

			if (GeographicStructure == null)
				return;

			EMAggregationStructureComponent oldStruktur1 = Struktur1;
			EMAggregationStructureComponent oldStruktur2 = Struktur2;

			AskMissingProps(commandExecuteArgs.GetParentWindow());

			if (Struktur1 == null || Struktur2 == null)
				return;

			// The whole insertion forms one undo step; EndUndoAction runs in finally so the step
			// is closed even when the insertion throws.
			BeginUndoAction(SolidCaption);
			try
			{
				await InsertAbfrageAsync();
			}
			finally
			{
				EndUndoAction(false);
				Struktur1 = oldStruktur1;
				Struktur2 = oldStruktur2;
			}
		}
		
		public EMAggregationStructureComponent Struktur1 { get; set; }
		public EMAggregationStructureComponent Struktur2 { get; set; }
		[DefaultValue(false)]
		public bool VeraenderungenAusweisen { get; set; }
		public string TableCaption { get; set; }

		/// <summary>
		/// When true, InsertAbfrageAsync links the first column of the result to the geographic
		/// structure's key.
		/// </summary>
		public bool KoppelungEinrichten { get; set; }

		/// <summary>
		/// Returns the first column whose InnerMostColumn is the given column, or null when none
		/// matches.
		/// </summary>
		private static Column GetColumnForInnermostColumn(IEnumerable<Column> cols, Column cInnermost)
		{
			return cols.Where(c => c.InnerMostColumn == cInnermost).FirstOrDefault();
		}

		/// <summary>
		/// Left-joins table 1 to table 2 on their key columns, so only keys from table 1 appear.
		/// The output holds table 1's key and assignment and table 2's assignment.
		/// </summary>
		private void InsertAbfrageOhneVeränderung(IViewEditorHost host, IView vw,
		   EMDataSourceReference ds1, EMDataSourceReference ds2)
		{
			SourceItem siLeft = new SourceItem(ds1.InvariantDataSource);
			siLeft.DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(ds1.InvariantDataSource, null, default(BriveVik.Drawing.Size), false).Caption;
			siLeft.View = vw;
			host.SelectedSourceItems.Add(siLeft);

			SourceItem siRight = new SourceItem(ds2.InvariantDataSource);
			siRight.DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(ds2.InvariantDataSource, null, default(BriveVik.Drawing.Size), false).Caption;
			siRight.View = vw;
			host.SelectedSourceItems.Add(siRight);

			Relation r = new Relation();
			// Both sides of the relation use LTKeyComparerIndex.
			r.LeftIndexType = typeof(BriveVik.Data.Common.Indexing.LTKeyComparerIndex);
			r.RightIndexType = r.LeftIndexType;
			r.Left = siLeft;
			r.LeftKeyColumnName = ds1.InvariantFromColumnName;
			r.Right = siRight;
			r.RightKeyColumnName = ds2.InvariantFromColumnName;
			r.Type = JoinMode.LeftJoin;
			host.Relations.Add(r);

			// ------------- Spaltenfestlegung

			host.AddColumnDefinition(siLeft, ds1.InvariantFromColumnName);
			host.AddColumnDefinition(siLeft, ds1.InvariantToColumnName);
			// The column is looked up in the right source under table 2's own assignment column
			// name.
			ColumnDefinition cdZUAlt = host.AddColumnDefinition(siRight, ds2.InvariantToColumnName);

			// The captions of the two assignment columns are needed to name them in the filter
			// expression. When they are equal, the second is replaced by the name from
			// LTComponentHelper.GetNextName so the expression refers to two different names.
			string cZuordnung1 = ((LTComponent)((DataSourceBase)ds1.InvariantDataSource).Columns[ds1.InvariantToColumnName]).Caption;
			string cZuordnung2 = ((LTComponent)((DataSourceBase)ds2.InvariantDataSource).Columns[ds2.InvariantToColumnName]).Caption;

			if (cZuordnung1 == cZuordnung2)
				cZuordnung2 = LTComponentHelper.GetNextName(cZuordnung2, false);

			// Filter

			if (NurUnterschiede)
			{
				// The text is "!" plus the equals function name, followed by
				// "([caption1],[caption2],like-constant)". The negation keeps only rows whose two
				// assignments differ.
				cdZUAlt.Filter[0] = "!" + BriveVik.Data.Common.Scripting.Resources.F_Equals + string.Format("([{0}],[{1}],{3})",
					cZuordnung1, cZuordnung2, BriveVik.Data.Common.Scripting.Resources.F_Equals, BriveVik.Data.Common.Scripting.Resources.C_Like);
			}
		}

		/// <summary>
		/// Erstellt eine neue Union-Spalte aus einer die Spalte linken Spalte
		/// </summary>
		private static UnionColumn CreateUnionColumn(Column col1, string cNameSpalte2)
		{
			UnionColumn us3 = new UnionColumn(col1);
			TraceHelper.Assert(us3.Name == col1.Name, false);
			TraceHelper.Assert(us3.InnerColumnName == col1.Name, false);
			us3.RightInnerColumnName = cNameSpalte2;

			return us3;
		}

		/// <summary>
		/// Builds a union of key and assignment from both tables, then left-joins that union by key
		/// to table 1 and to table 2. The view is aggregated, so every key/assignment pair becomes
		/// one row, and a status column marks where old and new assignments differ.
		/// </summary>
		private void InsertAbfrageMitVeränderung(IViewEditorHost host, IView vw,
		   EMDataSourceReference ds1, EMDataSourceReference ds2)
		{
			SourceItem siLeft = new SourceItem(ds1.InvariantDataSource);
			siLeft.DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(ds1.InvariantDataSource, null, default(BriveVik.Drawing.Size), false).Caption;
			siLeft.View = vw;

			SourceItem siRight = new SourceItem(ds2.InvariantDataSource);
			siRight.DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(ds2.InvariantDataSource, null, default(BriveVik.Drawing.Size), false).Caption;
			siRight.View = vw;

			ColumnGenerator colGen = new UnionDataSource().GetColumnGenerator();
			UnionViewItem unionItem = new UnionViewItem(siLeft, siRight);
			unionItem.DataSourceCaption = "Union";

			Column col1 = ((DataSourceBase)ds1.InvariantDataSource).Columns[ds1.InvariantFromColumnName];
			UnionColumn us3 = CreateUnionColumn(col1, ds2.InvariantFromColumnName);

			Column col2 = ((DataSourceBase)ds1.InvariantDataSource).Columns[ds1.InvariantToColumnName];
			UnionColumn us4 = CreateUnionColumn(col2, ds2.InvariantToColumnName);

			unionItem.View = vw;

			// Only the key and assignment columns take part in the union.
			unionItem.InitializeDataSource(new[] { us3, us4 });
			host.SelectedSourceItems.Add(unionItem);

			// ------------- Relations

			string cSchluesselSpalte = us3.Name;
			string cSchluesselSpalte2 = us4.Name;

			SourceItem siSchluesselTab1 = new SourceItem(ds1.InvariantDataSource);
			siSchluesselTab1.DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(ds1.InvariantDataSource, null, default(BriveVik.Drawing.Size), false).Caption;
			siSchluesselTab1.View = vw;
			host.SelectedSourceItems.Add(siSchluesselTab1);

			// A left join from the union keeps keys that are missing from table 1, with empty old
			// values; the next relation does the same for table 2.
			Relation rel = new Relation();
			rel.LeftIndexType = typeof(BriveVik.Data.Common.Indexing.LTKeyComparerIndex);
			rel.RightIndexType = rel.LeftIndexType;
			rel.Left = unionItem;
			rel.LeftKeyColumnName = cSchluesselSpalte;
			rel.Right = siSchluesselTab1;
			rel.RightKeyColumnName = ds1.InvariantFromColumnName;
			rel.Type = JoinMode.LeftJoin;
			host.Relations.Add(rel);

			SourceItem siSchluesselTab2 = new SourceItem(ds2.InvariantDataSource);
			siSchluesselTab2.DataSourceCaption = UITypeDescriptor.Default.GetTypeDescription(ds2.InvariantDataSource, null, default(BriveVik.Drawing.Size), false).Caption;
			siSchluesselTab2.View = vw;
			host.SelectedSourceItems.Add(siSchluesselTab2);

			Relation rs = new Relation();
			rs.LeftIndexType = typeof(BriveVik.Data.Common.Indexing.LTKeyComparerIndex);
			rs.RightIndexType = rs.LeftIndexType;
			rs.Left = unionItem;
			rs.LeftKeyColumnName = cSchluesselSpalte;
			rs.Right = siSchluesselTab2;
			rs.RightKeyColumnName = ds2.InvariantFromColumnName;
			rs.Type = JoinMode.LeftJoin;
			host.Relations.Add(rs);

			// ------------- Spaltenfestlegung

			host.ViewMode = ViewMode.Aggregated;

			ColumnDefinition cdBaustein = host.AddColumnDefinition(unionItem, us3.Name);
			cdBaustein.GroupByMode = (unchecked((GroupByMode)(-1))); // alle Bausteinschlüssel zusammen
			cdBaustein.Caption = "Baustein";

			ColumnDefinition cdZU = host.AddColumnDefinition(unionItem, us4.Name);
			cdZU.GroupByMode = (unchecked((GroupByMode)(-1)));
			cdZU.Caption = "Zuordnung_Union";

			ColumnDefinition cdZUAlt = host.AddColumnDefinition(siSchluesselTab1, ds1.InvariantToColumnName);
			// The old and new assignments are grouped so the status expression can compare them.
			// They are hidden because only the status is shown.
			cdZUAlt.GroupByMode = GroupByMode.GroupBy;
			cdZUAlt.Caption = "Zuordnung_Alt";
			cdZUAlt.Visible = false;

			ColumnDefinition cdZUNeu = host.AddColumnDefinition(siSchluesselTab2, ds2.InvariantToColumnName);
			cdZUNeu.GroupByMode = GroupByMode.GroupBy;
			cdZUNeu.Caption = "Zuordnung_Neu";
			cdZUNeu.Visible = false;

			ColumnDefinition cdStatus = new ColumnDefinition();
			cdStatus.Caption = "Status";
			cdStatus.IsExpressionColumn = true;
			// The result is -1 when the row's assignment differs from the new one, 1 when it
			// differs from the old one, and otherwise 0. Example: a key with old "A" and new "B"
			// gives a union row "A" (A<>B gives -1) and a row "B" (B equals B, B<>A gives 1). A
			// key with the same assignment in both tables gives 0.
			cdStatus.Expression = "iif([" + cdZU.Caption + "]<>[" + cdZUNeu.Caption + "],-1,iif([" + cdZU.Caption + "]<>[" + cdZUAlt.Caption + "],1,0))";
			if (NurUnterschiede)
				cdStatus.Filter[0] = "<>0";
			host.AddColumnDefinition(cdStatus);
		}



		/// <summary>
		/// Fügt eine neue Abfrage an
		/// </summary>
		private async Task InsertAbfrageAsync()
		{
			// When either structure's reference is not an EMDataSourceReference, it returns
			// without creating anything.
			EMDataSourceReference ds1 = Struktur1.Reference as EMDataSourceReference;
			if (ds1 == null)
				return;
			EMDataSourceReference ds2 = Struktur2.Reference as EMDataSourceReference;
			if (ds2 == null)
				return;

			EMView vw = new EMView(base.Document);
			vw.ViewMode = ViewMode.Normal;
			vw.ViewManager = this.Document.ViewManager;
			IViewEditorHost host = vw.CreateViewEditorHost();

			if (VeraenderungenAusweisen)
				InsertAbfrageMitVeränderung(host, vw, ds1, ds2);
			else
				InsertAbfrageOhneVeränderung(host, vw, ds1, ds2);
			// Applies the host configuration to the view before GetList reads its result.
			host.UpdateAll();


			DataSource result = (DataSource)vw.GetList();
			vw.Caption = TableCaption;

			// Keeps taking GetNextName's successor until no view in the document has that caption,
			// so an existing view is never shadowed by a duplicate name.
			while (Document.ViewManager.Views.FindByCaption(vw.Caption) != null)
				vw.Caption = LTComponentHelper.GetNextName(vw.Caption, false);

			// The view is registered in the document first, and only then is its table window
			// created.
			await DocumentHelper.CreateEMViewAsync(Document, vw, false);

			var gridControl = DocumentHelper.CreateTableView(Document, vw);

			#region Koppelung einrichten
			// Linking needs at least one result column; the first column is registered against the
			// structure key, after an undo savepoint.
			if (KoppelungEinrichten && GeographicStructure != null && result != null && result.Columns.Count > 0)
			{
				Document.RowStateManager.AddUndoSavepoint();
				Document.RowStateManager.AddRegEntry(vw, result.Columns[0].Name, GeographicStructure.Key(), false);
			}
			#endregion
		}

		/// <summary>
		/// Ruft ab, welche Strukturen vergleichbar sind.
		/// </summary>
		public IEnumerable<AggregationStructure> VergleichbareStrukturen
		{
			// Returns the direct dependent layers of the geographic structure among the document's
			// structures, passed through StructuralTree.KeineStandorte and KeineGeloeschten.
			// Without a geographic structure the result is empty.
			get
			{
				if (GeographicStructure == null)
					return new AggregationStructure[0];
				return
					StructuralTree.KeineGeloeschten(
						StructuralTree.KeineStandorte(
							StructuralTree.GetDirectDependentLayers(GeographicStructure, Document.AggregationStructureManager.Strukturen)
						));
			}
		}
	}
}
