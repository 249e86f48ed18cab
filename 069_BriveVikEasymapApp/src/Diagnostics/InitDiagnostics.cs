/*
 * Builds the diagnostics submenu. Each command is created, given the document when it works on
 * one, and placed under a named group submenu that is created on first use, or at the top level
 * when no group is given. Several entries deliberately cause failures to test error handling:
 * managed and native exceptions, GDI exhaustion and stack overflow. There is also a timed progress
 * dialog. One correction command comes from an optional assembly by reflection and is added only
 * when its type resolves. Groups appear in the order they are first used.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using BriveVik.Services;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Interfaces;

using BriveVik.Drawing.Winforms;
using BriveVik.WinApi;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Logging.CommandLog;

using BriveVik.Easymap.App.Diagnostics.Commands;
using BriveVik.Easymap.App.Diagnostics.Commands.Forms;
using BriveVik.Easymap.App.Diagnostics.Commands.Minitools;


namespace BriveVik.Easymap.App.Diagnostics
	{
	/// <summary>
	/// Für Diagnosezwecke
	/// </summary>
	public static class InitDiagnostics
		{
		/// <summary>
		/// Statische Initialisierung
		/// </summary>
		static InitDiagnostics()
			{
			}

		/// <summary>
		/// Fügt dem Menü die Actions ein
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="container">Datei-Menu</param>
		public static void InsertMenuItems(EMDocument doc, ToolStripMenuItem container)
			{
			InsertMenuItemsWithNoRequirements(doc, container);
			}

		private static void InsertMenuItemsWithNoRequirements(EMDocument doc, ToolStripMenuItem container)
			{
			// Document must be set before the command runs, because the command works on that
			// document.
			CommandShowUndoTree undoTreeCooector = new CommandShowUndoTree();
			undoTreeCooector.Document = doc;
			AddDiagnosticCommandToMenu(container, undoTreeCooector, "Information");

			AddDiagnosticCommandToMenu(container, new CommandEnablePerformanceLog(), "Information");
			CommandShowPerformanceResults showPerfResults = new CommandShowPerformanceResults();
			showPerfResults.Document = doc;
			AddDiagnosticCommandToMenu(container, showPerfResults, "Information");

			AddDiagnosticCommandToMenu(container, new CommandDoGarbageCollection(), "Intern (Entwicklung)");

			AddDiagnosticCommandToMenu(container, new CommandTesteLtProperties(), "Intern (Entwicklung)");

			var commandTestDlgs = new CommandDialogeTesten();
			commandTestDlgs.Document = doc;
			AddDiagnosticCommandToMenu(container, commandTestDlgs, "Intern (Entwicklung)");

			var commandShowRunningObjects = new CommandShowRunningObjects();
			commandShowRunningObjects.Document = doc;
			AddDiagnosticCommandToMenu(container, commandShowRunningObjects, "Information");

			var commandShowRunningObjectGraph = new CommandShowRunningObjectGraph();
			commandShowRunningObjectGraph.Document = doc;
			AddDiagnosticCommandToMenu(container, commandShowRunningObjectGraph, "Information");

			// Throws an SEHException straight out of the handler so that the global
			// unhandled-exception path can be tested.
			GeneralCommand unhandled = new GeneralCommand("Unhandled Exception", "Unhandled Exception", (sender, e) => { throw new System.Runtime.InteropServices.SEHException("TEST"); });
			AddDiagnosticCommandToMenu(container, unhandled, "Intern (Entwicklung)");

			AddDiagnosticCommandToMenu(container, new CommandXamlTest(), "Intern (Entwicklung)");

			GeneralCommand handled = new GeneralCommand("Handled Exception", "Handled Exception", (sender, e) =>
				{
				try
					{
					// If the cast throws, the catch shows the exception through both DisplayError
					// overloads, one with an explicit title and one without.
					e = (GeneralCommandEventArgs)sender;
					}
				catch (System.Exception ef)
					{
					TraceHelper.DisplayError(((IWin32Window)EMApplication.CurrentForm).ToIWindow(), ef, "Title, Title, Title", true, false);
					TraceHelper.DisplayError(((IWin32Window)EMApplication.CurrentForm).ToIWindow(), ef, true);
					}
				});
			AddDiagnosticCommandToMenu(container, handled, "Intern (Entwicklung)");

			GeneralCommand cGDIleak = new GeneralCommand("8700 GDI-Resourcen verwenden", "9700 GDI-Resourcen verwenden", (sender, e) =>
				{
				// The brushes are never deleted, so their handles stay allocated for the rest of
				// the process. 8700 is above the 8000 warning level of the GDI leakage check.
				for (int i = 0; i < 8700; ++i)
					Win32.CreateSolidBrush(255u);
				});
			AddDiagnosticCommandToMenu(container, cGDIleak, "Intern (Entwicklung)");

			// Raises the library's test exception through its debug entry point, to test how
			// errors crossing from native code are handled.
			GeneralCommand cMelraNiaException = new GeneralCommand("Unhandled Melrania-Exception", "Nicht verwaltete Melrania-Exception werfen", (sender, e) => { BriveVik.BrinoVik.MMelraniaException.Dbg_RaiseMelraniaException(1, "Test"); });
			AddDiagnosticCommandToMenu(container, cMelraNiaException, "Intern (Entwicklung)");

			GeneralCommand cGeoException = new GeneralCommand("Unhandled ElleMex-Exception", "Nicht verwaltete  ElleMex-Exception werfen", (sender, e) => { BriveVik.Geometry.PolygonF.DbgThrowElleMexException(); });
			AddDiagnosticCommandToMenu(container, cGeoException, "Intern (Entwicklung)");

			// The recursion has no base case. A .NET stack overflow cannot be caught, so this ends
			// the process.
			GeneralCommand cStackOverflow = new GeneralCommand("Stack-Overflow", "Stack-Overflow erzeugen", (sender, e) => { int v = Endlosrekursion(); });
			AddDiagnosticCommandToMenu(container, cStackOverflow, "Intern (Entwicklung)");

			var commandSetPanGestures = new CommandSetPanGestures();
			commandSetPanGestures.Document = doc;
			AddDiagnosticCommandToMenu(container, commandSetPanGestures, "Intern (Entwicklung)");

			GeneralCommand cPleaseWaitTest = new GeneralCommand("Progress Dialog", "Progress Dialog anzeigen", (sender, e) =>
				{
				// Sends 100 steps 100 ms apart, about 10 seconds in all. They share one Guid so
				// that every event belongs to the same operation. A last event reports 100 with
				// the flag set to true, unlike the loop's false.
				using (PleaseWait pw = new PleaseWait(doc.Form))
					{
					Guid id = Guid.NewGuid();

					for (int i = 0; i < 100; ++i)
						{
						doc.SomeProgressChanged(doc, new ProgressEventArgs(doc, "Test", i, false, id));
						System.Threading.Thread.Sleep(100);
						}

					doc.SomeProgressChanged(doc, new ProgressEventArgs(doc, "Test", 100, true, id));
					}
				});
			AddDiagnosticCommandToMenu(container, cPleaseWaitTest, "Intern (Entwicklung)");

			CommandIsochroneAlsGeometrischeFormEinfuegen cIsochrone = new CommandIsochroneAlsGeometrischeFormEinfuegen();
			cIsochrone.Document = doc;
			AddDiagnosticCommandToMenu(container, cIsochrone, "Intern (Entwicklung)");

			var cShowHiddenTable = new CommandShowHiddenTables();
			cShowHiddenTable.Document = doc;
			// A null group puts the item directly into the container, not into a group submenu.
			AddDiagnosticCommandToMenu(container, cShowHiddenTable, null);

			AddDiagnosticCommandToMenu(container, new CommandShowHiddenCommands(), null);

			var cdisableversioncheck = new CommandDisableVersionCheck();
			cdisableversioncheck.Document = doc;
			AddDiagnosticCommandToMenu(container, cdisableversioncheck, null);

			var cuglybindings = new CommandShowUngueltigeBindungen();
			cuglybindings.Document = doc;
			AddDiagnosticCommandToMenu(container, cuglybindings, "Information");

			var cSortBindings = new DataBindingManager.TestCommandSortBindings();
			cSortBindings.Document = doc;
			AddDiagnosticCommandToMenu(container, cSortBindings, "Bindungen");

			var cOpenSortBindings = new CommandOpenDocSortBindings();
			cOpenSortBindings.Document = doc;
			AddDiagnosticCommandToMenu(container, cOpenSortBindings, "Bindungen");

			var cUglyObjects = new CommandShowUngueltigeObjekteinträge();
			cUglyObjects.Document = doc;
			AddDiagnosticCommandToMenu(container, cUglyObjects, "Information");

			AddDiagnosticCommandToMenu(container, new CommandShowTempFileCopies(), "Information");

			var cUndolLeeren = new CommandUndoLeeren();
			cUndolLeeren.Document = doc;
			AddDiagnosticCommandToMenu(container, cUndolLeeren, "Aktionen");

			var cTablesRefresh = new CommandRefreshTables();
			cTablesRefresh.Document = doc;
			AddDiagnosticCommandToMenu(container, cTablesRefresh, "Aktionen");

			AddDiagnosticCommandToMenu(container, new CommandShowResolutions(), "Information");

			var cShowAbfragen = new CommandShowAbfrageaufbau();
			cShowAbfragen.Document = doc;
			AddDiagnosticCommandToMenu(container, cShowAbfragen, "Information");

			AddDiagnosticCommandToMenu(container, new CommandSendTelemetryLog(), "Aktionen");

			AddDiagnosticCommandToMenu(container, new CommandShowAvailableOGRDrivers(), "Information");

			var cResetLastTableForAnalysis = new CommandZuletztVerwendeteTabelleFuerAnalyseZurücksetzen();
			cResetLastTableForAnalysis.Document = doc;
			AddDiagnosticCommandToMenu(container, cResetLastTableForAnalysis, "Aktionen");

			AddDiagnosticCommandToMenu(container, new CommandShowMapPool(), "Information");

			var cFixGeography = new Commands.Korrekturen.CommandCorrectGeographicLayerLocations();
			cFixGeography.Document = doc;
			AddDiagnosticCommandToMenu(container, cFixGeography, "Korrektur");


			var cFixAnalyzesWithoutLayers = new Commands.Korrekturen.CommandAnalysenOhneEbeneEntfernen();
			cFixAnalyzesWithoutLayers.Document = doc;
			AddDiagnosticCommandToMenu(container, cFixAnalyzesWithoutLayers, "Korrektur");


			var cFixInternePropertyLinks = new Commands.Korrekturen.CommandInterneKopplungenNeuSetzen();
			cFixInternePropertyLinks.Document = doc;
			AddDiagnosticCommandToMenu(container, cFixInternePropertyLinks, "Korrektur");

			var cSanityChecks = new Commands.Korrekturen.CommandIntegritaetschecksAusfuehren();
			cSanityChecks.Document = doc;
			AddDiagnosticCommandToMenu(container, cSanityChecks, "Korrektur");

			var cClearAnalyzesResults = new Commands.Korrekturen.CommandAnalyseErgebnistabellenZuruecksetzen();
			cClearAnalyzesResults.Document = doc;
			AddDiagnosticCommandToMenu(container, cClearAnalyzesResults, "Korrektur");

			var cClearGeoTables = new Commands.Korrekturen.CommandGeografietabellenZuruecksetzen();
			cClearGeoTables.Document = doc;
			AddDiagnosticCommandToMenu(container, cClearGeoTables, "Korrektur");

			var cClearCompoundLayerSettings = new Commands.Korrekturen.CommandCompoundLayerRangeSettingsLoeschen();
			cClearCompoundLayerSettings.Document = doc;
			AddDiagnosticCommandToMenu(container, cClearCompoundLayerSettings, "Korrektur");

			var cRecreateAggregations = new Commands.Korrekturen.CommandAggregatBindungenErneutSetzen();
			cRecreateAggregations.Document = doc;
			AddDiagnosticCommandToMenu(container, cRecreateAggregations, "Korrektur");

			var cDeleteDuplicateBindings = new Commands.Korrekturen.CommandBindungsduplikateLoeschen();
			cDeleteDuplicateBindings.Document = doc;
			AddDiagnosticCommandToMenu(container, cDeleteDuplicateBindings, "Korrektur");

			var cMissingControlUis = new Commands.Korrekturen.CommandFehlendeControlUIsErzeugen();
			cMissingControlUis.Document = doc;
			AddDiagnosticCommandToMenu(container, cMissingControlUis, "Korrektur");

			// This Type.GetType overload returns null when the assembly or the type cannot be
			// loaded, so the command is simply left out when its assembly is absent.
			var commandsCompoundFixes = Type.GetType("BriveVik.Easymap.Aggregation.Commands.CommandStuktorenOhneBaseLayerKorrigieren, BriveVik.Easymap.Aggregation");
			if (commandsCompoundFixes != null)
				{
				BriveVik.Common.CommandSupport.ICommand cFixCompounds = Activator.CreateInstance(commandsCompoundFixes) as BriveVik.Common.CommandSupport.ICommand;
				// Only commands that expose a document property get the document; others are added
				// without it.
				IEMDocumentProperty ep = cFixCompounds as IEMDocumentProperty;
				if (ep != null) ep.Document = doc;
				AddDiagnosticCommandToMenu(container, cFixCompounds, "Korrektur");
				}

			var cmdMetafileComment = new CommandSetMetafileComment();
			AddDiagnosticCommandToMenu(container, cmdMetafileComment, "Tools");

			var cmdGeotiffCook = new CommandSetGeoTiffCategory();
			AddDiagnosticCommandToMenu(container, cmdGeotiffCook, "Tools");

			var cmdDecryptMessage = new CommandDecryptErrorMessage();
			AddDiagnosticCommandToMenu(container, cmdDecryptMessage, "Tools");

			var cmdKoordRechner = new CommandKoordinatenrechner();
			AddDiagnosticCommandToMenu(container, cmdKoordRechner, "Tools");


			container.Update();
			}

		/// <summary>
		/// Has no base case; used only to provoke the stack overflow.
		/// </summary>
		private static int Endlosrekursion()
			{
			return 1 + Endlosrekursion();
			}

		/// <summary>
		/// Command instances get their menu item from Helper.CreateMenuItem. Any other ICommand
		/// gets a plain item whose icon is rendered at the menu's image scaling size and back
		/// colour, and whose click awaits ExecuteAsync.
		/// </summary>
		public static void AddDiagnosticCommandToMenu(ToolStripMenuItem item, BriveVik.Common.CommandSupport.ICommand c, string menuGroup = null)
			{
			ToolStripItem tsi = null;

			if (c is BriveVik.Common.CommandSupport.Command)
				tsi = Helper.CreateMenuItem((BriveVik.Common.CommandSupport.Command)c);
			else
				tsi = new ToolStripMenuItem(c.Text, c.GetIcon(new BriveVik.Common.Graphics.IconProviderArgs(item.GetImageScalingSize().FromGDI(), item.BackColor.FromGDI(), WinformsFactory.Default)).ToGDI(), async (s, args) => { await c.ExecuteAsync(s as System.Windows.Forms.IWin32Window); });

			if (menuGroup != null)
				{
				// Gruppenanzeige
				ToolStripMenuItem tsmi = item.DropDownItems.Find(menuGroup, false).FirstOrDefault() as ToolStripMenuItem;
				if (tsmi == null)
					{
					tsmi = new ToolStripMenuItem(menuGroup);
					tsmi.Name = menuGroup;
					item.DropDownItems.Add(tsmi);
					}
				tsmi.DropDownItems.Add(tsi);
				}
			else
				{
				item.DropDownItems.Add(tsi);
				}
			}
		}
	}
