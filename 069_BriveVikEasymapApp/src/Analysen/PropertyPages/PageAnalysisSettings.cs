using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Recordbased;
using AnchorStyles = System.Windows.Forms.AnchorStyles;


namespace BriveVik.Easymap.App.Analysen.PropertyPages {
	/// <summary>
	/// Versammlung von Hilfsfunktionen zur Abwicklung von Eigenschaftenseiten für die Analysengenerierung.
	/// </summary>
	public static class AdvancedChooserHelper {
		/// <summary>
		/// Gets a value indicating whether this <see cref="BriveVik.Common.Controls.RadioButtonGroups.ImageRadioButtonList"/>
		/// contains any element with given tag.
		/// </summary>
		/// <param name="lv">Listview.</param>
		/// <param name="obj">Tag item.</param>
		/// <returns><c>true</c> if the specified tag is contained; otherwise, <c>false</c>.</returns>
		public static bool ContainsTag(this BriveVik.Common.Controls.RadioButtonGroups.ImageRadioButtonList lv, object obj) {
			// Tags are compared with object.Equals, so an equal tag matches as well as the same
			// instance.
			return System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(System.Linq.Enumerable.Cast<BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem>(lv.Items), lvi => object.Equals(lvi.Tag, obj))) > 0;
		}

		/// <summary>
		/// Select item with given tag.
		/// </summary>
		/// <param name="lv">Listview.</param>
		/// <param name="obj">Tag item.</param>
		public static void SelectItemByTag(this BriveVik.Common.Controls.RadioButtonGroups.ImageRadioButtonList lv, object obj) {
			// An unknown tag leaves the current selection unchanged.
			var item = lv.Items.Cast<BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem>().Where(lvi => object.Equals(lvi.Tag, obj)).FirstOrDefault();
			if (item != null)
				lv.CheckedItem = item;
		}

		/// <summary>
		/// Add tag item.
		/// </summary>
		/// <param name="lv">Listview.</param>
		/// <param name="ad">Element.</param>
		/// <param name="enabled">Gibt an, ob das Element auswählbar ist.</param>
		public static void Add(this BriveVik.Common.Controls.RadioButtonGroups.ImageRadioButtonList lv, AnalyseDimension ad, bool enabled) {
			// Duplicates are ignored: a second call with an equal dimension adds nothing, and the
			// enabled flag of the existing item stays as it is.
			if (ContainsTag(lv, ad))
				return;
			BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem item = new BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem();
			item.Text = ad.Description;
			item.IconProvider = ad;
			item.Tag = ad;
			item.Enabled = enabled;
			lv.Items.Add(item);
		}

        /// <summary>
		/// Add tag item.
		/// </summary>
		/// <param name="lv">Listview.</param>
		/// <param name="ad">Element.</param>
		public static void Add(this BriveVik.Common.Controls.RadioButtonGroups.ImageRadioButtonList lv, AnalyseVerarbeitungstyp ad) {
			// As with the dimension overload, an equal tag that is already present is skipped; the
			// item keeps its default enabled state.
			if (ContainsTag(lv, ad))
				return;
			BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem item = new BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem();
			item.Text = ad.Description;
			item.IconProvider = ad;
			item.Tag = ad;
			lv.Items.Add(item);
		}

		/// <summary>
		/// Versucht, einen IconProvider für das angegebene Derivat zu finden.<br/>
		/// </summary>
		/// <param name="ad">Das Derivat.</param>
		/// <returns>Einen zum Derivat passenden Icon-Provider oder <c>null</c>, wenn die entsprechende Analysentyp-Instanz
		/// keinen Icon-Provider bereitstellt.</returns>
		public static IIconProvider GetDerivatIconProvider(BriveVik.Easymap.App.Analysen.AnalyseDerivat ad) {
			// Every exception from creating the instance is swallowed and turned into null, so the
			// caller must handle a missing icon.
			try {
				var analysisInstance = ad.CreateInstance() as IAnalysisTypeIconProvider;
				return analysisInstance?.GetTypeIconProvider();
			} catch {
				// Nichts tun, wenn die Analysentyp-Instanz des Derivats nicht erzeugt werden kann (fehlt z.B. in der SDK-Version der App)
				return null;
			}
		}
	}


	public static class PageAnalysisSettingsHelper2 {
		/// <summary>
		/// The DataSourceRequired check comes first: analyses without a data source get the
		/// layer-only page whatever their class is.
		/// </summary>
		static public IPageAnalysisSettings CreatePage(Analysis analyse) {
			if (analyse.DataSourceRequired == false) {
				return new PageChooseLayerOnly();
			}

			if (analyse is MapBasedAnalysis) {
				return new PageMapBasedAnalysisSettings();
			} else if (analyse is RecordbasedAnalysis) {
				return new PageRecordBasedAnalysisSettings();
			} else
				throw new NotImplementedException("Für diesen Typ ist keine Seite vorhanden.");

		}

		static private object GetTable(IAnalysisEditingController controller, string name) {
			// Every table returned by the controller is cast to ILTComponent; an element of any
			// other type throws InvalidCastException. With a null name, only tables without a name
			// match.
			return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(System.Linq.Enumerable.AsEnumerable(controller.GetTables()), t => ((BriveVik.Common.ComponentModel.ILTComponent)t).Name == name));
		}

		static public void InitBaseSettingsPage(Easymap.App.Analysen.PropertyPages.IPageAnalysisSettings bas, Analysis a, EMDocument doc, bool useCurrentAnalysisSettings, bool enableExtensions) {
			var geocoderTableSorter = new Easymap.App.Dialogs.Sorting.TableProviderSorter();
			// The table last chosen for an analysis is stored in the document properties and ranks
			// first when the initial table is picked.
			geocoderTableSorter.PreferredTable = doc.DocumentProperties.PropertyBag["LastSelTableForAnalysis"];
			PageMapBasedAnalysisSettings mbpp = bas as PageMapBasedAnalysisSettings;
			PageRecordBasedAnalysisSettings rbpp = bas as PageRecordBasedAnalysisSettings;
			PageChooseLayerOnly layerOnlypp = bas as PageChooseLayerOnly;
			// Exactly one of these holds: a layer-only page, or an analysis that requires a data
			// source.
			BriveVik.Common.Logging.TraceHelper.Assert((layerOnlypp != null) ^ a.DataSourceRequired);

			var controller = AnalysisDependentObjectNavigator.GetForAnalysis(a, doc, enableExtensions);
			var ffc = controller as Easymap.Controls.Kopplung.EditController.FilteredEditingController;
			if (ffc != null)
				ffc.AllowKopplungFilter = true;
			BriveVik.Common.Logging.TraceHelper.Assert(controller.KopplungController.AllowKopplungFilter);

			bas.AnalysisEditingController = controller;

			var analysisSettings = bas.CreateInitialSettings();
			analysisSettings.DataSource = BriveVik.Maps.Analysis.EditorPreselectionHelper.GetInitialTableProvider(bas.AnalysisEditingController, geocoderTableSorter);

			if (useCurrentAnalysisSettings) {
				// Overrides the preselected table with the analysis's own data source; the cast
				// gives null if that source is not an ILTComponent.
				analysisSettings.DataSource = a.DataSource as BriveVik.Common.ComponentModel.ILTComponent;
			}

			BriveVik.Common.ComponentModel.ILTComponent lastDS = GetTable(bas.AnalysisEditingController, doc.DocumentProperties.PropertyBag["LastSelTableForAnalysis"]) as BriveVik.Common.ComponentModel.ILTComponent;
			// A missing or deleted table counts as having no last selection.
			if (lastDS?.Deleted ?? true)
				lastDS = null;

			#region "Anfangseinstellungen"
			if (layerOnlypp != null) {
				if (analysisSettings.DataSource == null) {
					// A layer-only analysis still needs a table; if none could be determined,
					// instantiation fails with a message the user can read.
					throw new BriveVik.Easymap.App.Analysen.Internal.AnalysisInstantiationException(Analysen_Resources.Err_KeinePassendenDatentabellenVerfuegbar);
				}

				// The last-used table replaces the preselection only for new analyses, never when
				// the current analysis settings are kept.
				if (lastDS != null && !useCurrentAnalysisSettings) {
					if (!(lastDS is BriveVik.Common.ComponentModel.ILTComponent) || !lastDS.Deleted) {
						analysisSettings.DataSource = lastDS;
					}
				}

			}

			BriveVik.Common.Controls.Wizard.WizardPage wp = null;


			if (mbpp != null || layerOnlypp != null) {
				// The cast assumes that CreateInitialSettings on map-based and layer-only pages
				// returns MapBasedAnalysisEditSettings; otherwise it throws InvalidCastException.
				var mbSettings = (MapBasedAnalysisEditSettings)analysisSettings;

				IGeocoderKopplungDefinition gdef = null;
				if (useCurrentAnalysisSettings) {
					var mgdef = new MapBoundGeocoderDefinition();
					mgdef.DataSource = analysisSettings.DataSource;
					mgdef.Layer = ((MapBasedAnalysis)a).Layer;
					// The bound column is looked up by the analysis's grouping column name, which
					// therefore has to exist in the data source.
					mgdef.BoundColumn = analysisSettings.DataSource.ToDataSource().Columns[((MapBasedAnalysis)a).GroupByColumnName];
					mgdef.State = Easymap.Controls.Kopplung.ItemStates.Unvalidated;
					// Match quality is calculated lazily, on first access, with the controller's
					// match calculator as it is at that moment.
					mgdef.MatchQualitiesProvider = new LazyRowValuesMatchQualities(() => BriveVik.Easymap.App.Kopplung.KopplungHelper.GetMatchingQuality(mgdef, bas.AnalysisEditingController?.MatchCalculator));
					// The geocoder definition is registered with the controller so that it appears
					// among the selectable couplings.
					controller.EnsureExistsRowValue(mgdef);
					gdef = mgdef;
					// A relational analysis's target column, coupled to the same layer.
					var rel = a as IRelationalMapbasedAnalysis;
					if (rel != null)
						mbSettings.AnalyseGeocoderDefinition2 = new MapBoundGeocoderDefinition { DataSource = mgdef.DataSource, Layer = mgdef.Layer, BoundColumn = analysisSettings.DataSource.ToDataSource().Columns[rel.GroupByColumnName2] };
				}
				mbSettings.AnalyseGeocoderDefinition = gdef;
				if (mbpp != null)
					mbpp.Relational = a is IRelationalMapbasedAnalysis;

			} else if (rbpp != null) {
				Debug.Assert(analysisSettings is RecordBasedAnalysisEditSettings);
				var rbSettings = (RecordBasedAnalysisEditSettings)analysisSettings;
				// The initial map is taken from the root map container of the document's active
				// page.
				rbSettings.Map = BriveVik.Maps.Analysis.EditorPreselectionHelper.GetInitialMap(bas.AnalysisEditingController, doc.Form.ActivePage.MapContainer.Root);
				if (useCurrentAnalysisSettings) {
					throw new NotImplementedException("Dieser Code sollte funktionieren, wurde aber nie eingesetzt und getestet.");
				}
				if (rbSettings.Map == null) {
					throw new BriveVik.Easymap.App.Analysen.Internal.AnalysisInstantiationException(Analysen_Resources.Err_KeinePassendeKarteVerfuegbar);
				}

				if (a is IRelationalRecordbasedAnalysis) {

					rbpp.GeocoderStyle = PageRecordBasedAnalysisSettings.GeocoderStyles.Relational;

				}

			}
			// Settings are assigned only after every branch has filled them in, so the page
			// receives complete initial values.
			bas.Settings = analysisSettings;


			wp = bas as BriveVik.Common.Controls.Wizard.WizardPage;
			if (wp != null) {
				wp.ShowNext = true;
				// The wizard cannot be finished from this page; the user has to go on with Next.
				wp.CanFinish = false;
				wp.Caption = a.TypeDescription;
				wp.Description = Analysen_Resources.AuswahlVonZuordnungVonDatenUndKarte;
			}

			if (!useCurrentAnalysisSettings) {
				// Default items are preselected only for new analyses, because doing so would
				// overwrite the settings that were just taken over.
				bas.PreselectItems();

			}
			#endregion
		}
	}

	public static class PageAnalysisSettingsHelper {

		const int AlignIndentLabel = 2;

		/// <summary>
		/// Liefert den Namen der ausgewählten Spalte.
		/// </summary>
		/// <param name="cb">Combobox mit DataColumns im Tag-Property.</param>
		/// <returns>Den Namen der ausgewählten Spalte, oder <c>null</c>, falls nichts ausgewählt ist.</returns>
		static public string GetSelectedColumnName(this ComboBox cb) {
			// Items that are not Column objects, including a null selection, give null.
			BriveVik.Data.Common.Column c = cb.SelectedItem as BriveVik.Data.Common.Column;
			if (c != null)
				return c.Name;
			else
				return null;
		}


		/// <summary>
		/// Setzt den Namen der ausgewählten Spalte.
		/// </summary>
		/// <param name="cb">Combobox mit DataColumns im Tag-Property.</param>
		/// <param name="s">Name der auszuwählenden Spalte.</param>
		static public void SetSelectedColumnName(this ComboBox cb, string s) {
			// Every item is cast to Column, so any other item type throws. With duplicate names,
			// the last match stays selected; with no match, the selection does not change.
			foreach (BriveVik.Data.Common.Column c in cb.Items) {
				if (c.Name == s)
					cb.SelectedItem = c;
			}
		}

		/// <summary>
		/// Selektiert in einer Combobox den Punkt, an dem die angegebene Spalte
		/// angetroffen ist.
		/// </summary>
		/// <param name="cb">Combobox.</param>
		/// <param name="dcSel">Gesuchte Spalte.</param>
		/// <returns><c>true</c> Spalte wurde gefunden, <c>false</c> Spalte wurde nicht gefunden.</returns>
		/// <exception cref="ArgumentNullException">Falls die Combobox <c>null</c> ist.</exception>
		static public bool SelectColumn(this ComboBox cb, BriveVik.Data.Common.Column dcSel) {
			if (cb == null || dcSel == null)
				throw new ArgumentNullException();

			// Columns are matched by name, so an equally named column from another table instance
			// is selected as well.
			for (int i = 0; i < cb.Items.Count; i++) {
				BriveVik.Data.Common.Column dc = cb.Items[i] as BriveVik.Data.Common.Column;
				if (dc != null && dc.Name == dcSel.Name) {
					cb.SelectedIndex = i;
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Trägt in einer Combobox verschiedene Spalten ein. Ist für die
		/// Anzeige der Spalte für die Datenzuordnung gedacht, wobei der Anwender zuvor
		/// eine Karte gewählt hat.
		/// </summary>
		/// <param name="cb">Combobox.</param>
		/// <param name="columns">Einzutragende Spalten.</param>
		static public void FillDataColumns(this ComboBox cb, IEnumerable<Column> columns) {
			FillDataColumns(cb, columns, null);
		}
		static public void FillDataColumns(this ComboBox cb, IEnumerable<Column> columns, Predicate<Column> allowColumn) {
			cb.Items.Clear();

			// The combobox has already been cleared by this point, so a null column list leaves it
			// empty and only triggers the trace assertion.
			if (columns == null) {
				BriveVik.Common.Logging.TraceHelper.Assert(false);
				return;
			}

			foreach (Column dc in columns.GetOrdered()) {
				if (allowColumn == null || allowColumn(dc))
					cb.Items.Add(dc);
			}
			// The first allowed column is preselected; with no allowed column, the selection stays
			// empty.
			if (cb.Items.Count > 0)
				cb.SelectedIndex = 0;
		}

		/// <summary>
		/// Adjusts a control's width to a new nWidth, changing the Left property if needed.
		/// Pass in the designed TSettingsControl and the new width, and the control will be
		/// correctly adjusted in placement.
		/// </summary>
		static public void ChangeControlWidth(Control c, int nWidth) {
			// A right-anchored control keeps its right edge: width 200 at Left 100 gives Right
			// 300, and narrowing it to 150 moves Left to 150.
			if ((c.Anchor & AnchorStyles.Right) == AnchorStyles.Right) {
				c.Left = c.Right - nWidth;
			}
			c.Width = nWidth;
		}

		static public void AlignLabel(this Label lbl, Control c) {
			// The label sits AlignIndentLabel pixels, that is 2, to the left of the control it
			// belongs to.
			lbl.Left = c.Left - AlignIndentLabel;
		}

		static public void ComboDataColumnMatchImageHandler(object item, BriveVik.Drawing.Size preferredSize, Dictionary<string, IImage> resultAmpeln, out BriveVik.Drawing.IImage image) {
			image = null;
			BriveVik.Data.Common.Column dc = item as BriveVik.Data.Common.Column;
			if (dc == null)
				return;
			// Als erstes fragen, ob es bereits einen Vergleich fr das gegebene Ziel gibt
			BriveVik.Drawing.IImage mi = null;
			// If no earlier match result exists for this column, mi stays null and the image is
			// built only from the column's data type.
			resultAmpeln.TryGetValue(dc.Name, out mi);

			// Ansonsten nach Möglichkeit einen neuen Vergleich durchfhren und darstellen
			image = BriveVik.Data.Matching.MatchingHelper.GetAmpelMitSpalteImage(preferredSize, dc.DataType, mi, Drawing.Color.White);
		}
	}
}
