/*
 * Switches an analysis between coupled classifications, with one shared set of value classes
 * across all its features, and separate classifications per feature. OnUpdate shows and enables
 * the command only when the implementation allows changing the univariate flag, and builds its
 * text from GetCommandText. DoCommand opens an undo container and brackets the change in
 * BeginInit/EndInit. When coupling, UnifyKlassifizierungen uses MustUnifyKlassifizierungen to test
 * whether the classifications differ; if they do, the user picks a master in
 * DlgKlassifizierungenKoppeln and DoUnifyKlassifizierungen copies it into the others before
 * SetUnivariat runs. The Cancelled property is shared by these methods, so a dismissed dialog
 * skips the flag change.
 */
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Internal;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.UI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Collections;
using BriveVik;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen
{
	[CommandOrdinal(41)]
	[CommandImportance(10)]
	[Easymap.Controls.PropertyView.StopEditing]
	class CommandUnivariatSetzen : BaseAnalyseCommand
	{
		public CommandUnivariatSetzen(EMDocument doc, object boundInstance) 
			: base(doc, ControlUI_CommonCommands_Resources.CommandUnivariatSetzen, boundInstance)
		{
			Name = this.GetType().FullName;
		}

		protected override string GetXamlImageContent()
		{
			return BriveVik.Common.Resources.Gekoppelt;
		}

		/// <summary>
		/// Null when the analysis does not provide a classified implementation; UnivariatProperty
		/// is then null as well.
		/// </summary>
		IKlassifizierteAnalyseImplementation AnalyseImplementation
			=> (Analyse as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;

		IUnivariatProperty UnivariatProperty
			=> AnalyseImplementation as IUnivariatProperty;

		/// <summary>
		/// Runs the same test as OnUpdate, but for any analysis and without needing a command
		/// instance.
		/// </summary>
		public static bool CanUseFor(Analysis a)
		{
			var ipp = a as IKlassifizierteAnalyseImplementationProvider;
			var up = ipp?.AnalysisImplementation as IUnivariatProperty;
			return up != null && up.AllowModifyUnivariat;
		}

		string GetCommandText()
		{
			IKlassifizierteAnalyseImplementation analysis_implementation = this.AnalyseImplementation;

			if (analysis_implementation == null)
			{
				return ControlUI_CommonCommands_Resources.Gestaltungsmerkmale;
			}

			if(!(analysis_implementation is IUnivariatProperty ip))
			{
				return ControlUI_CommonCommands_Resources.Gestaltungsmerkmale;
			}

			IDisposable cloned_wrapper = null;
			// While coupled, the caption is taken from a serialized clone with Univariat set to
			// false, so the live analysis is never changed just to build menu text; the clone is
			// disposed in the finally block.
			if (ip.Univariat)
			{
				var cloned = Analyse.CloneBySerialization();
				analysis_implementation = ((IKlassifizierteAnalyseImplementationProvider)cloned).AnalysisImplementation;
				((IUnivariatProperty)analysis_implementation).Univariat = false;

				cloned_wrapper = cloned;
			}

			try
			{
				// Any exception here falls back to the generic Gestaltungsmerkmale caption below.
				return KlassifizierteAnalyseImplementationHelper.GetCaptionEnum(analysis_implementation);
			}
			catch {}
			finally
			{
				cloned_wrapper?.Dispose();
			}
			return ControlUI_CommonCommands_Resources.Gestaltungsmerkmale;
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			var uni = UnivariatProperty;
			Enabled = uni?.AllowModifyUnivariat ?? false;
			Visible = Enabled;

			if (uni != null)
			{
				string cmd_name = GetCommandText();

				if (uni.Univariat)
				{
					Text = string.Format(ControlUI_CommonCommands_Resources.Fmt_Entkoppeln, cmd_name);
				}
				else
				{
					Text = string.Format(ControlUI_CommonCommands_Resources.Fmt_Koppeln, cmd_name);
				}
			}
		}

		public bool Cancelled { get; private set; }

		protected override void DoCommand(Analysis a, IExecutionContext executionContext)
		{
			// Starts as true so that every early return reports a cancellation; it becomes false
			// only after all checks pass.
			Cancelled = true;
			if(a.DataColumnNames.Count == 0)
			{
				//assert
				TraceHelper.Assert(false);
				return;
			}
			IKlassifizierteAnalyseImplementation implementation = this.AnalyseImplementation;
			IUnivariatProperty uni = this.UnivariatProperty;
			if(implementation == null || uni == null)
			{
				return;
			}
			if (!uni.AllowModifyUnivariat)
			{
				return;
			}
			Cancelled = false;

			using (var pw = new PleaseWait(executionContext.GetParentWindow()))
			{
				string undo_desc = a.Caption + ": " + this.Text;
				UndoManager undo = this.Document.UndoManager;
				if (undo != null)
				{
					// The analysis state is saved before anything changes, so undo restores it as
					// it was before the command ran.
					var state = new AnalysisState(a);
					state.Save(Document);
					var um = new UndoAnalysis(this.Document, state);

					undo.BeginContainer(undo_desc, null);
					undo.AddUndoDirect(um);
				}

				// Univariat means coupled, so the new value is the negation of the current one and
				// is passed unchanged to SetUnivariat.
				bool coupled = !uni.Univariat;

				a.BeginInit();
				try
				{
					if(coupled)
					{
						this.UnifyKlassifizierungen(executionContext);
					}

					// UnifyKlassifizierungen sets Cancelled when the dialog is dismissed; the flag
					// then stays unchanged, but EndInit and EndContainer still run.
					if(!Cancelled)
					{
						KlassifizierteAnalyseImplementationHelper.SetUnivariat(a, coupled);
					}
				}
				finally
				{
					a.EndInit();
					undo?.EndContainer();
					this.Update(executionContext);
				}
				// The result table builds its columns for the coupled or separate features anew (an open window shows them).
				a.GetResultTable();
			}
		}

		IEnumerable<Klassifizierung> Klassifizierungen
		{
			get
			{
				if(AnalyseImplementation == null)
				{
					yield break;
				}
				for(int i = 0; i < AnalyseImplementation.Count; ++i)
				{
					yield return AnalyseImplementation.GetKlassifizierung(i);
				}
				yield break;
			}
		}
		/// <summary>
		/// Both null counts as equal. Values of different runtime types count as unequal even when
		/// they would compare equal, e.g. int 1 against double 1.0.
		/// </summary>
		static bool Equals(IComparable a, IComparable b)
		{
			if(a == null && b == null)
			{
				return true;
			}

			if(a == null || b == null)
			{
				return false;
			}

			if(a.GetType() != b.GetType())
			{
				return false;
			}

			return a.CompareTo(b) == 0;
		}


		/// <summary>
		/// Returns true at the first difference found. Example: columns "A" and "A", three classes
		/// each, identical von/bis bounds gives false, and no dialog is shown.
		/// </summary>
		bool MustUnifyKlassifizierungen()
		{
			// 1. always unify if multiple data columns exist
			if(Analyse.DataColumnNames.Count > 0)
			{
				string name = Analyse.DataColumnNames[0];
				for (int i = 1; i < Analyse.DataColumnNames.Count; ++i)
				{
					if (Analyse.DataColumnNames[i] != name)
					{
						return true;
					}
				}
			}

			// 2. unify if any of the klassifizierungen is klassenlos
			var ks = Klassifizierungen.ToArray();
			// Checked before the empty test, so a classless classification always forces
			// unification.
			if(ks.Where(_k => _k.Klassenlos).FirstOrDefault() != null)
			{
				return true;
			}

			if(ks.Length == 0)
			{
				return false;
			}

			// 3. compare each klassifizierung: klassenanzahl
			for(int i = 1; i < ks.Length; ++i)
			{
				if(ks[0].Klassen.Count != ks[i].Klassen.Count)
				{
					return true;
				}
			}

			// 4. check range equality
			for(int j = 0; j < ks[0].Klassen.Count; ++j)
			{
				Werteklasse w0 = ks[0].Klassen[j];
				for(int i = 1; i < ks.Length; ++i)
				{
					Werteklasse wi = ks[i].Klassen[j];
					if(!Equals(wi.von, w0.von))
					{
						return true;
					}
					if(!Equals(wi.bis, w0.bis))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Every data column is set to the master's column. Each other classification then takes
		/// the master's classes while keeping its own edited feature: its properties are saved, the
		/// master is copied in, classes are reset to the Verlauf, and the saved properties are
		/// reapplied.
		/// </summary>
		void DoUnifyKlassifizierungen(int master)
		{
			Klassifizierung klass = this.AnalyseImplementation.GetKlassifizierung(master);

			var dsname = Analyse.DataColumnNames[master];
			for (int i = 0; i < AnalyseImplementation.Count; ++i)
			{
				if (i != master)
				{
					Analyse.DataColumnNames[i] = dsname;
				}
			}

			// we do this once so that we don't need it anymore
			Analyse.TryForcePendingUpdateDynamicKlassifizierung();

			// A null column name means the classification is not bound to data.
			bool isDatabound = dsname != null;

			// make everything conform to main klassifizierung
			for(int i = 0; i < AnalyseImplementation.Count; ++i)
			{
				if(i != master)
				{
					Klassifizierung k = this.AnalyseImplementation.GetKlassifizierung(i);
					var whatToChange = this.AnalyseImplementation.GetEditedFeature(i);

					KlassifizierungHelper.SetDataBound(k, isDatabound, this.AnalyseImplementation.TagType, whatToChange);

					// For classifications with a Count of at most 2, the current settings are
					// stored as the Verlauf before the copy.
					if(k.Count <= 2)
					{
						BriveVik.Classify.Helper.EffektiverVerlauf.SetCurrentSettingsAsVerlauf(k);
					}

					var savedProps = new SavedClassProps();
					savedProps.Create(k);

					Klassifizierung.CopyInto(klass, k);

					KlassifizierungHelper.ResetWerteklassenToVerlauf(k, whatToChange);

					savedProps.Apply(k, whatToChange, true);

					// Writes the feature's rest-class value from k back into the master's
					// Restklasse.
					if (whatToChange == EditedFeature.SymbolColor) 
					{
						klass.Restklasse.farbe = k.Restklasse.farbe;
					}
					else if(whatToChange == EditedFeature.SymbolSize)
					{
						klass.Restklasse.Symbolsize = k.Restklasse.Symbolsize;
					}
					else if(whatToChange == EditedFeature.Tag)
					{
						klass.Restklasse.Tag = k.Restklasse.Tag.CloneIfClonable();
					}
				}
			}
		}

		/// <summary>
		/// Returns without changes when there is no parent window, nothing needs unifying, or the
		/// column and classification counts differ; only a dismissed dialog sets Cancelled.
		/// </summary>
		void UnifyKlassifizierungen(IExecutionContext executionContext)
		{
			if(executionContext.GetParentWindow() == null)
			{
				return;
			}
			
			if(!MustUnifyKlassifizierungen())
			{
				return;
			}

			if(AnalyseImplementation == null)
			{
				return;
			}
			if(Analyse.DataColumnNames.Count != AnalyseImplementation.Count)
			{
				//assert
				TraceHelper.Assert(false);
				return;
			}

			IDataSource dsrce = Analyse.DataSource.ToDataSource();

			var dlg = new DlgKlassifizierungenKoppeln();
			dlg.Caption = this.Text;
			dlg.Title = this.Text;
			dlg.CaptionXamlImageDefinition = this.GetXamlImageContent();
			dlg.WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.Chaotic;

			// The default selection moves only to an option with strictly more classes. Example:
			// counts 3, 5, 5 select the option at index 1. Classless classifications are never
			// offered as master.
			int maxWerte = 0;
			for(int i = 0; i < AnalyseImplementation.Count; ++i)
			{
				Klassifizierung k = AnalyseImplementation.GetKlassifizierung(i);
				if(k.Klassenlos)
				{
					continue;
				}

				EditedFeature editedFeature = AnalyseImplementation.GetEditedFeature(i);
				string datacolumnname = Analyse.DataColumnNames[i] == null ? Analysis.GetNullDataColumnLabel() : dsrce.Columns[Analyse.DataColumnNames[i]]?.Caption;
				string valuetype = AnalyseImplementation.GetCaption(editedFeature);

				bool defaultSelect = k.Klassen.Count > maxWerte;
				maxWerte = Math.Max(k.Klassen.Count, maxWerte);

				dlg.AddOption(i, string.Format("{0}: {1} {2}, {3} {4}", valuetype, ControlUI_CommonCommands_Resources.Spalte, datacolumnname, k.Klassen.Count, ControlUI_CommonCommands_Resources.WerteklassePlural),defaultSelect);
			}

			// The dialog is shown inside a PleaseWaitSuspend scope while DoCommand's PleaseWait is
			// still open.
			using (var pw = new PleaseWaitSuspend())
			{
				if(dlg.ShowDialog(executionContext.GetParentWindow()) != DialogResult.OK)
				{
					this.Cancelled = true;
					return;
				}
			}
			
			// The result is the classification index passed to AddOption above.
			int selIndex = (int)dlg.SelectedResult;

			DoUnifyKlassifizierungen(selIndex);
		}

	}
}
