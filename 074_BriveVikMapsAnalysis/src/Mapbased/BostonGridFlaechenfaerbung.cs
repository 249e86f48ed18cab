/*
 * Colours map areas on a grid formed by two classifications, one for each of two data columns: the
 * X classification (`m_klassifizierung1`) and the Y classification (`m_klassifizierung2`). A
 * third, common classification holds one class per X/Y pair, at index n1 * countY + n2. Whenever X
 * or Y changes, `KlassifizierungChanged` rebuilds the common classification and can blend the X
 * and Y colours into it. The common classification's Changed event then drops the brush cache and
 * repaints the layer. `Fill` classifies each area's two values, looks up the common class and
 * caches the resulting brush per area index.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.Data.ResultTables.Columns;
using BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Maps.Providers;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Mapbased {
	/// <summary>
	///
	/// Diese Flächenfärbungs-Analyse unterstützt das Ausgeben einer Grids in Streifen, wie es im Boston Consulting Group Analysis
	/// Tool angewendet wird. Pro Grid-Vierung werden zwei zeitliche Tabellenfelder kombiniert.
	/// Für jedes Tabellenfeld wird zunächst eine eigene Klassifizierung vorgenommen und davon
	/// aufbaued wird dann eine neue gemeinsame Klassifizierung für alle Teilklassen gebildet.
	///
	/// </summary>
	public class BostonGridFlaechenfaerbung : Flaechenfaerbung, IKlassifizierteAnalyseImplementationProvider, IIconProvider {
		#region static ctor
		/// <summary>
		/// Runs once per type and registers the property-grid description provider before any
		/// instance is shown in a property grid.
		/// </summary>
		static BostonGridFlaechenfaerbung() {
			LtPropertySpecTypeDescriptionProvider.Register(typeof(BostonGridFlaechenfaerbung));
		}
		#endregion

		private Klassifizierung m_klassifizierung1 = null;
		private Klassifizierung m_klassifizierung2 = null;
		private Klassifizierung m_klassifizierungCommon = null;


		private bool m_bEnableColorMerge = true;
		protected EinfacheFlaechenfaerbungImpl.BrushCache m_brushCache = null;


		#region ctor
		public BostonGridFlaechenfaerbung() {
			// `PreserveMerkmalColor` is set to false on both axis classifications;
			// `AutoFixOldKlassifizierungen` writes the same value again after loading.
			m_klassifizierung1 = new Klassifizierung() {
				ExtendedProperties = {
					[SavedClassProps.PreserveMerkmalColor] = XmlConvert.ToString(false)
				}
			};

			m_klassifizierung2 = new Klassifizierung() {
				ExtendedProperties = {
					[SavedClassProps.PreserveMerkmalColor] = XmlConvert.ToString(false)
				}
			};

			m_klassifizierungCommon = new Klassifizierung();
			// Die standardmässig wenig intelligente Nachverarbeitung der Klassifizierung, bleibt hier auf jeden Fall wech:;

			m_klassifizierungCommon.Restklasse.farbe = PredefinedBrushes.Transparent;

			// Colours must be set before the listeners are attached; otherwise `ResetColors` would
			// already trigger a rebuild of the common classification.
			ResetColors();
			ListenToKlassifizierungChanges();
			Caption = TypeDescription;

			// inital nichts weiter nötig, weil Transparent

			DataColumnNames.AddRange(new string[2]);
			AgrregationModes.AddRange(new AggregationMode[3]);
		}
		#endregion

		#region dispose
		public override void Dispose() {
			DisposeBrushCache();
			UnlistenToKlassifizierungChanges();
			m_klassifizierung1 = null;
			m_klassifizierung2 = null;
			m_klassifizierungCommon = null;
			base.Dispose();
		}
		#endregion

		/// <summary>
		/// Neither data column may stay unset, whatever its index.
		/// </summary>
		protected override bool InternalAllowNullDataColumnNames(int n) {
			return false;
		}
		protected override EinfacheFlaechenfaerbungImpl.FlaechenfaerbungProperties CreatePropertiesObject() {
			return new EinfacheFlaechenfaerbungImpl.BostonGridFlaechenfaerbungProperties();
		}

		#region event handling

		private void ListenToKlassifizierungChanges() {
			m_klassifizierung1.Changed += KlassifizierungChanged;
			m_klassifizierung2.Changed += KlassifizierungChanged;
			m_klassifizierungCommon.Changed += ResultingKlassifizierungChanged;
		}

		private void UnlistenToKlassifizierungChanges() {
			m_klassifizierung1.Changed -= KlassifizierungChanged;
			m_klassifizierung2.Changed -= KlassifizierungChanged;
			m_klassifizierungCommon.Changed -= ResultingKlassifizierungChanged;
		}

		/// <summary>
		/// After any rebuild of the common classification, the cached brushes are stale, so the
		/// cache is dropped and the layer is repainted.
		/// </summary>
		void ResultingKlassifizierungChanged(Klassifizierung sender) {	// wird als Eventhandler für die Kommune Klassifizierung verwendet, sender ist hier also immer derselbe
			DisposeBrushCache();
			RaiseChanged(AnalysisChangeType.KlassifizierungChanged, ChangeCategory.User);
			InvalidateLayer();
		}

		#endregion

		#region event processing
		/// <summary>
		/// Screen-style blend of one colour channel: the result is never darker than either input.
		/// For example, a = 128 and b = 128 give 255 - (127 * 127 / 255) = 255 - 63 = 192.
		/// </summary>
		private static int LightCmb(int a, int b) {
			return 255 - ((255 - a) * (255 - b) / 255);
		}
		#endregion

		public void ResetColors() {
			// X gets a three-colour scheme and Y a black-to-gray scheme. The blend in `LightCmb`
			// brightens X's colour in proportion to Y's channel value.
			m_klassifizierung1.ApplyColors(Color.Green, Color.Yellow, Color.Red);
			m_klassifizierung2.ApplyColors(Color.Black, Color.Gray);
			m_klassifizierung1.ExtendedProperties["ColorMode"] = "CLR";
			m_klassifizierung2.ExtendedProperties["ColorMode"] = "BW";

			/*** Bis man den Editor öffnet / die Analyse aussendet sollte es ein first guess passen */
			m_klassifizierungCommon.GenAequidistant(2, 0d, 1d);				// wird spätestens im Editor / in der Aussendung korrigiert
			m_klassifizierungCommon.ApplyColors(Color.Yellow, Color.Green);
		}


		#region properties

		/// <summary>
		/// Auf den Standardbezeichnern (KlassifizierungX / KlassifizierungX / KlassifizierungCommon) kann normalerweise jede Werteklasse individuell eingefärbt werden.
		/// Bei diesem Analysetyp wählt man die Farben aber eher so, dass sie miteinander verrechnet werden können, daher hat man zunächst der Option, auf jede Individuelle Färbung bei
		/// der gemeinsamen Klassifizierung zu verzichten, statt dessen die Farben nach einem Schlüssel automatisch generieren zu lassen.
		///
		/// </summary>
		public bool EnableColorMerge {
			get {
				return m_bEnableColorMerge;
			}
			set {
				if (m_bEnableColorMerge == value) {
					return;
				}
				bool b = m_bEnableColorMerge;
				m_bEnableColorMerge = value;
				// A rebuild runs only when merging is switched from off to on. Switching it off
				// keeps the colours already merged.
				if (!b && m_bEnableColorMerge) {
					KlassifizierungChanged(KlassifizierungX);
				}
			}
		}

		/// <summary>
		/// Liefert alle Werteklassentripel, also jeweils die dazugehörigen Klassen für jede Kommboklasse -  für die Ausgabe in Excel.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<WerteklasseTripel> GetWerteklassenTripels() {
			if (m_klassifizierung1 == null || m_klassifizierung2 == null || m_klassifizierungCommon == null)
				yield break;

			for (int n1 = 0; n1 < m_klassifizierung1.GetAnzahlKlassen(); n1++) {
				for (int n2 = 0; n2 < m_klassifizierung2.GetAnzahlKlassen(); n2++) {
					int index = n1 * m_klassifizierung2.GetAnzahlKlassen() + n2;
					if (index < m_klassifizierungCommon.Klassen.Count) {
						WerteklasseTripel w = new WerteklasseTripel();
						w.WerteklasseX = m_klassifizierung1[n1];
						w.WerteklasseY = m_klassifizierung2[n2];
						w.WerteklasseCommon = m_klassifizierungCommon[n1 * m_klassifizierung2.GetAnzahlKlassen() + n2];
						yield return w;
					}
				}
			}
		}


		/// <summary>
		/// Batches all edits inside `BeginInit`/`EndInit` and raises one Changed event in the
		/// finally block, which reaches `ResultingKlassifizierungChanged` even if a step throws.
		/// The common classes are regenerated as countX * countY equidistant classes, and the saved
		/// colours are restored on top of the gradient. With merging on, only classes without an
		/// explicit colour receive the blend of their X and Y colours.
		/// </summary>
		void KlassifizierungChanged(Klassifizierung sender) {
			m_klassifizierungCommon.BeginInit();
			try {
				m_klassifizierungCommon.SaveColors(false, false);
				m_klassifizierungCommon.GenAequidistant(m_klassifizierung1.GetAnzahlKlassen() * m_klassifizierung2.GetAnzahlKlassen(), 0d, 1d);
				m_klassifizierungCommon.ApplyColors(m_klassifizierungCommon.Farbverlauf);
				m_klassifizierungCommon.RestoreColors();
				m_klassifizierungCommon.SetLastGenModeToBenutzerdefiniert();
				if (m_bEnableColorMerge) {
					foreach (WerteklasseTripel w in GetWerteklassenTripels()) {
						if (!w.WerteklasseCommon.FarbeExplizit) {
							w.WerteklasseCommon.farbe = CommonBrush.CombineBrush(w.WerteklasseX.farbe, w.WerteklasseY.farbe, LightCmb);
						}
					}
				}

			} finally {
				m_klassifizierungCommon.EndInit();
				m_klassifizierungCommon.RaiseChanged();
			}

		}

		#endregion

		/// <summary>
		/// Brushes cached while editing may not match the final classification, so the cache is
		/// cleared when editing ends.
		/// </summary>
		protected override void OnEditingModeFinished() {
			base.OnEditingModeFinished();
			DisposeBrushCache();
			InvalidateLayer();
		}


		#region public properties
		public Klassifizierung KlassifizierungX {
			get {
				CheckAccessKlassifizierung();
				return m_klassifizierung1;
			}
		}
		public Klassifizierung KlassifizierungY {
			get {
				CheckAccessKlassifizierung();
				return m_klassifizierung2;
			}
		}
		public Klassifizierung KlassifizierungCommon {
			get {
				return m_klassifizierungCommon;
			}
		}
		#endregion


		protected void DisposeBrushCache() {
			if (m_brushCache == null)
				return;
			m_brushCache.Dispose();
			m_brushCache = null;
		}

		public override void CheckReleaseTemporaryObjects() {
			base.CheckReleaseTemporaryObjects();
			DisposeBrushCache();
		}
		/// <summary>
		/// The cache is created before the early returns, sized to `ObjectCount`. Returning false
		/// leaves the area to be painted by other means: this happens while editing, or when the
		/// common class count does not equal countX * countY, since the index n1 * countY + n2
		/// would then not match the common classes.
		/// </summary>
		protected override bool Fill(AreaPaintEventArgs args) {
			if (m_brushCache == null)
				m_brushCache = new EinfacheFlaechenfaerbungImpl.BrushCache(ObjectCount);

			if (EditingMode)
				return false;

			if (m_klassifizierungCommon.Klassen.Count != m_klassifizierung1.Klassen.Count * m_klassifizierung2.Klassen.Count)
				return false;

			if (m_brushCache != null && args.AreaIndex < m_brushCache.Length) {
				args.Brush = m_brushCache[args.AreaIndex];
				args.Pen = Pens.Transparent;
				ApplyProperties(args);
				// A null entry means this area has not been computed yet, so the code falls
				// through to classify it.
				if (m_brushCache[args.AreaIndex] != null)
					return true;
			}

			IKeyData tags = GetData(args.AreaKey);
			// The key data is expected to hold exactly two values, one per data column, in X, Y
			// order.
			TraceHelper.Assert(tags == null || tags.Length == 2, false);
			Brush fillBrush = null;
			// A missing key or a missing value on either axis paints the area with the common
			// residual-class brush.
			if (tags == null || tags[0] == null || tags[1] == null) {
				fillBrush = m_klassifizierungCommon.Restklasse.farbe;
			} else {
				int n1 = m_klassifizierung1.AnalyseIndex(tags[0]);
				int n2 = m_klassifizierung2.AnalyseIndex(tags[1]);
				// A negative index from `AnalyseIndex` means the value lies in no class of that
				// axis, which is also treated as residual.
				if (n1 < 0 || n2 < 0) {
					fillBrush = m_klassifizierungCommon.Restklasse.farbe;
				} else {
					int index = n1 * m_klassifizierung2.GetAnzahlKlassen() + n2;
					fillBrush = m_klassifizierungCommon[index].farbe;
				}
			}
			args.Brush = fillBrush;
			args.Pen = Pens.Transparent;
			// Stored only when the area index fits the cache, so areas beyond `ObjectCount` are
			// recomputed on every call.
			if (m_brushCache != null && args.AreaIndex < m_brushCache.Length) {
				m_brushCache[(int) args.AreaIndex] = fillBrush;
			}
			ApplyProperties(args);
			return true;
		}

		#region loading & saving

		/// <summary>
		/// The common classification is read after `AutoFixOldKlassifizierungen`, so colours and
		/// explicit settings stored in the file for the common classes are kept. The Changed
		/// handlers are attached only after all three fields may have been replaced by the read.
		/// </summary>
		public override void ReadXml(XmlReader reader) {
			LTXmlReaderHelper x = new LTXmlReaderHelper(reader);
			EnableColorMerge = x.GetAttribute("EnableColorMerge", EnableColorMerge);
			x.ReadElements(base.ReadXml);
			m_klassifizierung1 = (Klassifizierung) x.Read("Klassifizierung1", m_klassifizierung1);
			m_klassifizierung2 = (Klassifizierung) x.Read("Klassifizierung2", m_klassifizierung2);
			AutoFixOldKlassifizierungen();
			m_klassifizierungCommon = (Klassifizierung) x.Read("KlassifizierungCommon", m_klassifizierungCommon);

			ListenToKlassifizierungChanges();
		}

		/// <summary>
		/// Stored axis classifications lose any explicit class colours and the
		/// `PreserveMerkmalColor` flag, so their colours come from their colour schemes as set up
		/// in the constructor.
		/// </summary>
		private void AutoFixOldKlassifizierungen() {
			m_klassifizierung1.ExtendedProperties[SavedClassProps.PreserveMerkmalColor] = XmlConvert.ToString(false);
			m_klassifizierung1.RemoveExplicitColors();

			m_klassifizierung2.ExtendedProperties[SavedClassProps.PreserveMerkmalColor] = XmlConvert.ToString(false);
			m_klassifizierung2.RemoveExplicitColors();
		}

		public override void WriteXml(XmlWriter writer) {
			LTXmlWriterHelper x = new LTXmlWriterHelper(writer);
			x.WriteAttributeString("EnableColorMerge", EnableColorMerge);
			x.WriteBaseClass(base.WriteXml);
			x.Write("Klassifizierung1", m_klassifizierung1);
			x.Write("Klassifizierung2", m_klassifizierung2);
			x.Write("KlassifizierungCommon", m_klassifizierungCommon);
		}

		#endregion


		#region IIconProvider members
		/// <summary>
		/// Draws one cell per X/Y pair, with X across and Y down. Each rectangle reaches to the far
		/// edge of the bitmap, and later cells paint over the earlier ones, leaving each cell in
		/// its own colour. Any exception yields null instead of an icon.
		/// </summary>
		public IImage GetIcon(IconProviderArgs args) {
			BeginIgnoreKlassifizierungUpToDate();

			IGraphics graphics = null;
			try {
				Size iconSize = args.Size;
				IBitmap bitmap = args.DrawingFactory.CreateBitmap(iconSize.Width, iconSize.Height);
				graphics = args.DrawingFactory.CreateGraphics(bitmap);
				Brush brush = new SolidBrush(Color.Wheat);

				int columnWidth = Math.Min(iconSize.Width / m_klassifizierung1.GetAnzahlKlassen(), 1);
				int rowHeight = Math.Min(iconSize.Height / m_klassifizierung2.GetAnzahlKlassen(), 1);
				for (int n1 = 0; n1 < m_klassifizierung1.GetAnzahlKlassen(); n1++) {
					for (int n2 = 0; n2 < m_klassifizierung2.GetAnzahlKlassen(); n2++) {
						brush = m_klassifizierungCommon.GetKlasse(n1 * m_klassifizierung2.GetAnzahlKlassen() + n2).farbe;
						graphics.FillRectangleInt(brush, n1 * iconSize.Width / m_klassifizierung1.GetAnzahlKlassen(), n2 * iconSize.Height / m_klassifizierung2.GetAnzahlKlassen(), iconSize.Width, iconSize.Height);
					}
				}

				// Disposed and nulled before returning, so the finally block does not dispose it a
				// second time.
				graphics.Dispose();
				graphics = null;
				return bitmap;
			} catch { 
				return null;
			} finally {
				if (graphics != null)
					graphics.Dispose();
				EndIgnoreKlassifizierungUpToDate();
			}
		}
		#endregion

		#region AnalysisEditor
		protected override AnalysisEditor InternalGetEditor() {
			return new BostonGridFlaechenfaerbungEditor(this);
		}
		#endregion

		protected override void UpdateDynamicKlassifizierungen() {
			UpdateDynamicKlassifizierung(KlassifizierungX, 1);
			UpdateDynamicKlassifizierung(KlassifizierungY, 2);
		}

		protected override void OnFinalTableChanged() {
			// The reference is dropped so that the next `Fill` builds a fresh cache sized to the
			// current `ObjectCount`.
			m_brushCache = null;
			base.OnFinalTableChanged();
		}


		public override string TypeDescription {
			get {
				return MapbasedAnalysis_Resources.BostonGrid;
			}
		}

		protected override string GetXamlImageContent() {
			return Analysenicons_Resources.BostonGridXaml;
		}


		/// <summary>
		/// Adjusts the base result table. The first classification column for area colouring is
		/// hidden and the others take their colour from the area colouring. All class-index columns
		/// are shown; the first is captioned as the X axis and any further ones as the Y axis.
		/// </summary>
		public override IDataSource GetResultTable() {
			IDataSource ds = base.GetResultTable();
			int ncw = 0;
			int nwc = 0;
			foreach (LTComponent component in ds.Columns) {
				KlassifizierungColumn klassifizierungColumn = component as KlassifizierungColumn;
				if (klassifizierungColumn != null && klassifizierungColumn.EditedFeature == EditedFeature.Flaechenfaerbung) {
					klassifizierungColumn.Hidden = ncw++ == 0;
					klassifizierungColumn.UseFlaechenfaerbungForColorRetrieval = true;
				}
				WerteklasseIndexColumn werteklasseIndexColumn = component as WerteklasseIndexColumn;
				if (werteklasseIndexColumn != null && werteklasseIndexColumn.EditedFeature == EditedFeature.Flaechenfaerbung) {
					werteklasseIndexColumn.Hidden = false;
					if (nwc++ == 0) {
						werteklasseIndexColumn.Caption = ResultTables_Resources.Werteklasse + " (" + MapbasedAnalysisEditors_Resources.XAchse + ")";
					} else {
						werteklasseIndexColumn.Caption = ResultTables_Resources.Werteklasse + " (" + MapbasedAnalysisEditors_Resources.YAchse + ")";
					}
				}
			}
			return ds;
		}

		public IKlassifizierteAnalyseImplementation AnalysisImplementation {
			get {
				return new BostonGridFlaechenfaerbungImplementationStub(this);
			}
		}

		/// <summary>
		/// Triple für die Excel-Ausgabe
		/// </summary>
		public class WerteklasseTripel {
			public Werteklasse WerteklasseX { get; set; }
			public Werteklasse WerteklasseY { get; set; }
			public Werteklasse WerteklasseCommon { get; set; }
		}
	}

	/// <summary>
	/// Für externer Verwendung noch von Interesse
	/// </summary>
	class BostonGridFlaechenfaerbungImplementationStub : IKlassifizierteAnalyseImplementation {
		private BostonGridFlaechenfaerbung m_bgff;

		public BostonGridFlaechenfaerbungImplementationStub(BostonGridFlaechenfaerbung bgff) {
			m_bgff = bgff;
		}

		public int Count {
			get {
				return 2;
			}
		}

		/// <summary>
		/// Index 1 returns Y; every other index, including 0, returns X.
		/// </summary>
		public Klassifizierung GetKlassifizierung(int n) {
			return n == 1 ? m_bgff.KlassifizierungY : m_bgff.KlassifizierungX;
		}

		public Type TagType {
			get {
				return null;
			}
		}

		public EditedFeature GetEditedFeature(int n) {
			return EditedFeature.Flaechenfaerbung;
		}

		string IKlassifizierteAnalyseImplementation.GetCaption(EditedFeature ef) {
			return KlassifizierteAnalyseImplementationHelper.GetDefaultCaption(ef);
		}

		public AnalysisEditor GetEditor() {
			return null;
		}
	}

}
