/*
 * Builds the districts of an aggregation structure so that they follow the elements of another
 * geographic layer chosen as template. A run picks the template (from a dialog when none is set)
 * and checks its key length. It then creates districts for the template elements near the map area
 * and assigns base elements to them. On the finest level this assignment uses a point pick or a
 * polygon touch; when the base structure has at most one element, a nested copy of the command
 * first fills the base structure. Color optimization or color transfer and deletion of empty
 * districts follow, all inside one multi-assign action, and a cancel in the outermost command is
 * rolled back by the last undo.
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
using BriveVik.Common.Collections;
using BriveVik.Common.Comparison;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;

using BriveVik.Theming;

using BriveVik.Drawing.Drawing2D;

using BriveVik.Geometry;

using BriveVik.Projection;




using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Aggregation.AggregateData;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Dialogs;

using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Easymap.App.Theming;

using drawing = BriveVik.Drawing;
using geometry = BriveVik.Geometry;

namespace BriveVik.Easymap.Aggregation.Commands {
	/// <summary>
	/// NEU 08.08.02 CommandDistrikteUnterteilen und CommandDistrikteUebergeordnet abgelöst durch CommandDistrikteWieAndereStruktur.
	/// Hinweis: Diese weiterverarbeitenden Aggregationen gehen von Strukturen aus, die
	/// von unten nach oben aufgebaut sind.
	/// </summary>
	[CommandOrdinal(30)]
	[Category("04b_Bearbeiten_Zuordnungen")]
	class CommandDistrikteWieAndereStrukturErstellen : Commands.AggregationStructureCommand, IProgressReporter {
		/// <summary>
		/// Template layer. OnExecuteAsync puts back its earlier value in the finally block, so a
		/// layer picked in the dialog lasts only for that run, while a layer set beforehand (as
		/// nested commands do) is kept.
		/// </summary>
		BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer m_vorlage = null;
		/// <summary>
		/// Progress arguments shared by OnExecuteAsync and OnDoCommandBasic. They are created in
		/// OnExecuteAsync before any work, so OnDoCommandBasic must not run earlier; the element
		/// loop polls its Cancel flag.
		/// </summary>
		ProgressEventArgs m_pea;

		public CommandDistrikteWieAndereStrukturErstellen(
			EMAggregationStructureComponent astSrc,
			EMDocument doc) : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Bearbeiten, Command_Resources.CommandDistrikteWieAndereStrukturErstellenDesc)) {

			// Defaults for the outermost command; OnDoCommandRecursiveAsync overwrites
			// IsMainCommand, AdaptKeySchema, KeyPostfix and KeyLen on the nested command.
			DoFarboptimierung = true;
			IsMainCommand = true;
			AdaptKeySchema = true;
			DoLeereLoeschen = true;
			// A negative length makes ToNewDistrictKey trim leading zeros. OnExecuteAsync replaces
			// it for a main command, and nested commands copy the parent's value; e.g. 4 pads "7"
			// to "0007".
			this.KeyLen = -1;
			this.ProgressChanged = new WeakEvent<ProgressEventHandler>();
		}

		protected override string GetXamlImageContent() {
			return Command_Resources.DistriktGrenzenWieAndereEbene;
		}

		protected override bool CalcEnabled {
			get {
				if (!base.CalcEnabled) {
					return false;
				}
				if (IsMainCommand) {
					// A main command is disabled as soon as any direct dependent structure,
					// ignoring location and deleted ones, already holds more than one element.
					foreach (AggregationStructure @as in StructuralTree.KeineStandorte(StructuralTree.KeineGeloeschten(StructuralTree.GetDirectDependentLayers(this.Struktur, this.Document.AggregationStructureManager.Strukturen)))) {
						if (@as.Elements.Count > 1) {
							return false;
						}
					}
				}
				// Every aggregation structure from this one down through its bases must allow
				// changes to both district data and the reference, since nested runs may create
				// districts and assignments down that chain.
				foreach (IGeographicStructure igs in StructuralTree.GetThisAndBaseLayersRecursive(this.Struktur)) {
					AggregationStructure THIS = igs as AggregationStructure;
					if (THIS != null) {
						if (!GetCanModifyDistrictPropertyStore(THIS)) {
							return false;
						}
						if (!GetCanModifyReference(THIS)) {
							return false;
						}
					}
				}
				// Disabled when no layer passes FilterLayer, since the dialog would have nothing
				// to offer.
				if (this.GetVorlagen().FirstOrDefault() == null) {
					//Hinweis: Hier explizit null-Test,
					//ebenso in OnExecuteAsync.
					return false;
				}
				return true;
			}
		}

		protected override bool CalcVisible {
			get {
				return base.CalcVisible;
			}
		}

		/// <summary>
		/// Configuration-Fehler, denn Integrität der Daten wäre noch okay.
		/// </summary>
		/// <returns></returns>
		private bool HasInvalidKeyLen() {
			// Only reports a problem when a template and a structure exist and the structure
			// declares a positive key length; e.g. a longest template key "12345" against length 4
			// returns true, and OnExecuteAsync stops.
			if (this.Vorlage == null || this.Struktur == null) {
				return false;
			}
			if (this.Struktur.InformationalHierarchicalKeyLen <= 0) {
				return false;
			}

			return (this.VorlageKeyLen > this.Struktur.InformationalHierarchicalKeyLen);
		}


		public GeographicLayer Vorlage {
			get { return this.m_vorlage; }
			set { this.m_vorlage = value; }
		}

		private int VorlageKeyLen {
			get {
				// Length of the longest key text among the template's elements, with null keys
				// passed on as null text. It is used both for the key-length check and as the
				// digit count of the adapted key schema.
				return this.Vorlage.LogicalLayer.Elements.Cast<ILayerElement>().LongestTextLen(k => (((object)k.Key)?.ToString()));
			}
		}

		/// <summary>
		/// Zeigt an, ob im Anschluß ausgeführte Farboptimierung zur Farbumverteilung führen soll.
		/// </summary>
		public bool DoFarboptimierung { get; set; }

		/// <summary>
		/// Zeigt an, ob nach der Farboptimierung sonstige Gebiete gelöscht werden sollen.
		/// </summary>
		public bool DoLeereLoeschen { get; set; }

		/// <summary>
		/// Zeigt an, ob beim Anlegen der Struktur der Schlüssel an den der Vorlage angepasst werden soll.
		/// </summary>
		public bool AdaptKeySchema { get; set; }

		private bool IsFeinsteEbene {
			get {
				// True unless the base is an aggregation structure with at most one element; in
				// that case OnExecuteAsync first fills the base structure through a nested
				// command.
				return !IsEbeneLeer((this.Struktur as AggregationStructure).BaseLayer);
			}
		}

		private static bool IsEbeneLeer(IGeographicStructure gs) {
			EMAggregationStructureComponent mapLayer = gs as EMAggregationStructureComponent;
			if (mapLayer == null) {
				return false;
			}
			// Layers that are not aggregation structure components are never treated as empty, so
			// a plain map layer as base means the finest level.
			return (mapLayer.Elements.Count <= 1);
		}

		private EMAggregationStructureComponent Basisstruktur {
			get {
				// Null when the base is not an aggregation structure component; OnApplyBaseColors
				// checks for that.
				return (this.Struktur as AggregationStructure).BaseLayer as EMAggregationStructureComponent;
			}
		}

		private bool FilterLayer(GeographicLayer gl) {
			ILogicalLayer mapLayer = gl.LogicalLayer;
			// Only content layers can serve as template: dead border, decoration, area text,
			// border text and compound layers are rejected, as are analysis layers.
			if (mapLayer is ILogicalDeadBorderLayer ||
				mapLayer is ILogicalDecorationLayer ||
				mapLayer is ILogicalAreatextLayer ||
				mapLayer is ILogicalBordertextLayer||
				mapLayer is ILogicalCompoundLayer) {
				return false;
			}
			if (gl is IAnalysisLayer) {
				return false;
			}

			AggregationBaseLayer abl = mapLayer as AggregationBaseLayer;
			// An aggregation layer is rejected when its structure is a base of this structure or
			// is built on it, and also when it is used only for explicit XY point commands.
			if (this.Struktur != null) {
				if (abl?.Structure != null) {
					if (StructuralTree.IsBaseOf(abl.Structure, this.Struktur)) {
						return false;
					}
					if (StructuralTree.IsBaseOf(this.Struktur, abl.Structure)) {
						return false;
					}
					if (abl.Structure.StructureType == AggregationStructure.AggregationStructureTypes.UsedByPointCommandExplicitXYOnly) {
						return false;
					}
				}
			}
			return true;
		}

		private IEnumerable<ILTComponent> GetVorlagen() {
			// Candidates are the document's geographic layers that pass FilterLayer; the same list
			// feeds the dialog and CalcEnabled.
			return this.Document.NodeManager.FindByType<GeographicLayer>(false).Where(this.FilterLayer);
		}

		private string GetHint() {
			// Walks the base layers in reverse recursive order and takes the first that
			// IsEbeneLeer does not call empty. Its plural name, in dative form, fills the hint
			// next to this structure's plural name.
			IGeographicStructure istruLast = this.Struktur.GetBaseLayersRecursive().Reverse().Where(_s => !IsEbeneLeer(_s)).FirstOrDefault();
			string hint = string.Format(Command_Resources.CommandDistrikteWieAndereStrukturErstellen_Hint,
				   this.Struktur.GetEntityName(Maps.Providers.EntityNameArgs.Plural),
				   DistrictNaming.Instance.GetDativPlural(istruLast.GetEntityName(Maps.Providers.EntityNameArgs.Plural)));
			return hint;
		}

		private System.Windows.Forms.DialogResult ShowUI(IWin32Window parentWindow) {
			SelectTreeItem dlg = new SelectTreeItem(typeof(GeographicLayer), this.GetVorlagen());

			dlg.ApplyPageCaption = false;
			dlg.Caption = Command_Resources.AuswahlDerEbene;
			dlg.ApplyPageDescription = false;
			dlg.Description = Command_Resources.CommandDistrikteWieAndereStrukturErstellen_DlgDescr;
			dlg.ApplyPageImage = false;
			dlg.CaptionXamlImageDefinition = this.GetXamlImageContent();
			dlg.Title = this.SolidCaption;
			dlg.SetHelpProvider(this.GetType().Name);
			dlg.AddHint(this.GetHint());

			DialogResult result = DialogResult.Cancel;
			do {//Hinweis: Gegebenfalls solange auffordern, bis Einstellung zufriedenstellend.
				result = dlg.ShowDialog(parentWindow);
				// Any result other than OK leaves at once.
				if (result != DialogResult.OK) {
					return result;
				}
				// A selection that is not a GeographicLayer leaves Vorlage null; OK is still
				// returned, and OnExecuteAsync then throws.
				this.Vorlage = dlg.SelectedObject as GeographicLayer;
				// More than 500 template elements prompt a Yes/No question. No turns the result
				// into Retry, so the loop shows the dialog again; Yes keeps OK.
				if (this.Vorlage != null && this.Vorlage.LogicalLayer.Elements.Count > 500) {
					//Frage, wenn Layer sehr viele Elemente enthält.
					string prompt = string.Format(Command_Resources.FmtFrageWirklichAnDieseEbeneAnpassen,
						this.Vorlage.LogicalLayer.Elements.Count,
						this.Struktur.GetEntityName(EntityNameArgs.Plural));
					DialogResult result2 = DialogResult.Cancel;
					result2 = MessageBox.Show(parentWindow,
						prompt, this.SolidCaption,
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if (result2 == DialogResult.No) {
						result = DialogResult.Retry;
					}
				}
			} while (result == DialogResult.Retry);
			return result;
		}

		protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs) {
			if (base.CancelExecution(commandExecuteArgs)) {
				return;
			}
			this.Cancelled = false;
			// Kept so the finally block can put back the template as it was before this run.
			var curVorlage = this.Vorlage;
			if (this.Vorlage == null) {
				// The dialog appears only when there is a parent window; without one, a missing
				// template throws instead.
				if (commandExecuteArgs.GetParentWindow() != null) {
					if (this.ShowUI(commandExecuteArgs.GetParentWindow()) != System.Windows.Forms.DialogResult.OK) {
						return;
					}
				}
				if (this.Vorlage == null) {
					throw new InvalidOperationException("074845320: Keine Vorlage gesetzt.");
				}
			}
			// A key-length mismatch throws when there is no window to report it. With a window it
			// only shows a message and returns before anything is changed.
			if (this.HasInvalidKeyLen()) {
				if (commandExecuteArgs.GetParentWindow() == null) {
					throw new InvalidOperationException("074845321: Vorlage hat unpassende Gebietsnummernlänge.");
				}
				MessageBox.Show(string.Format(Command_Resources.FmtCommandDistrikteWieAndereStrukturErstellen_ErrKeyLen, this.Struktur.Caption));
				//Kurz return, denn Konfigurationsfehler.
				return;
			}
			// Only the outermost command takes its key length from the structure; nested commands
			// keep the value copied from their parent.
			if (this.IsMainCommand) {
				this.KeyLen = this.Struktur.InformationalHierarchicalKeyLen;
			}
			string title_MultiAssignGB = string.Format(Command_Resources.Fmt_Grenzen_von_A_wie_B,
				this.Struktur.GetEntityName(EntityNameArgs.Plural), this.Vorlage.LogicalLayer.GetEntityName(EntityNameArgs.Plural));
			// Progress starts with the command caption and announces cancel support before the
			// multi-assign action opens.
			this.m_pea = new ProgressEventArgs(this, string.Empty);
			this.m_pea.Text = this.SolidCaption;
			this.m_pea.CancelSupported = true;
			this.ProgressChanged.Fire(this, this.m_pea);
			// All changes, including those of nested commands, color optimization and
			// empty-district deletion, run between BeforeMultiAssign and AfterMultiAssign, with
			// integrity checks requested for afterwards.
			ComplexActionWrapper wrap = new ComplexActionWrapper(this.Document, title_MultiAssignGB);
			wrap.RunIntegrityChecksAfterwards = true;
			wrap.BeforeMultiAssign();
			try {
				this.ConnectProgess(this);

				// Districts are created before any assignment, since the assignments target the
				// same converted keys made here.
				CreateDistricts();

				// When the base structure is empty, a nested run fills it first and colors are
				// then copied from it; otherwise base elements are assigned directly and colors
				// are optimized afresh.
				if (!this.IsFeinsteEbene) {
					//Im Uebergeordneten-Verfahren dieses rekursiv aufrufen.
					await OnDoCommandRecursiveAsync(commandExecuteArgs.ExecutionContext);
					if (this.DoFarboptimierung && !this.Cancelled) {
						//Teil der Farboptimierung im Recursiv-Mode:
						//Die Farben der Basisstruktur werden auf die aggregierte Struktur übertragen.
						this.OnApplyBaseColors();
					}
				} else {
					//Im Einfachen-Verfahren mit der OnDoCommand()-Methode.
					OnDoCommandBasic();
					if (this.DoFarboptimierung && !this.Cancelled) {
						//In Farboptimierung-Teil-Modus, also Farben gehen verloren.
						//Dabei wird nicht von der Vorlage ausgegangen.
						await this.OnFarboptimierungAsync(commandExecuteArgs.GetParentWindow());
					}
				}
				// Runs last, so it sees the finished assignments.
				if (this.DoLeereLoeschen && !this.Cancelled) {
					await this.OnLeereLoeschenAsync();
				}
			} finally {
				// The finally block closes progress and the multi-assign action even on
				// exceptions. Rollback follows only for a cancelled main command; a nested command
				// leaves it to the outermost one, which learns of the cancel through Cancelled.
				this.Vorlage = curVorlage;
				this.m_pea.Finished = true;
				this.m_pea.Percent = 100f;
				this.ProgressChanged.Fire(this, this.m_pea);
				this.DisconnectProgess(this);
				wrap.AfterMultiAssign();
				if (this.Cancelled && this.IsMainCommand) {
					using (PleaseWait pw = new PleaseWait(this.Document.Form)) {
						this.RollbackByLastUndo();
					}
				}
			}
		}

		/// <summary>
		/// Erzeugt einen Suffix zur Bildung des nur intern zu verwendenden Schlüsselbestandteils.
		/// </summary>
		/// <returns></returns>
		private string GetInnerCmdPostfix() {
			// Without a key binding the own postfix is passed on unchanged. With a right-cut
			// binding, FillChar repeated for the difference between base and own key length goes
			// in front; e.g. '0', BaseKeyLen 5, KeyLen 3 and no postfix give "00". Other cut sides
			// throw.
			HierarchicalKeyBinding hkb = HierarchicalKeyBinding.Find(this.Document, this.Struktur);
			if (hkb == null) {
				return this.KeyPostfix;
			} else {
				if (hkb.CutSide != HierarchicalKeyBinding.CutSides.CutRight) {
					throw new NotSupportedException();
				}
				//Achtung: Reihenfolge Baseen vor Reihenfolge Gebietsnummer
				//a+23 statt 0a+23
				return new string(hkb.FillChar, hkb.BaseKeyLen - hkb.KeyLen) + this.KeyPostfix;
			}
		}

		private async Task OnDoCommandRecursiveAsync(IExecutionContext executionContext) {
			// The nested command works on the base structure with the same template and options.
			// It is never main, never adapts the key schema, and receives the longer postfix and
			// this key length.
			CommandDistrikteWieAndereStrukturErstellen cmd = new CommandDistrikteWieAndereStrukturErstellen(this.Basisstruktur, this.Document);
			cmd.Vorlage = this.Vorlage;
			cmd.DoFarboptimierung = this.DoFarboptimierung;
			cmd.DoLeereLoeschen = this.DoLeereLoeschen;
			cmd.IsMainCommand = false;
			cmd.AdaptKeySchema = false;
			cmd.KeyPostfix = this.GetInnerCmdPostfix();
			cmd.KeyLen = this.KeyLen;
			// If the nested command is disabled after Update, this method returns without
			// assignments and without a cancel.
			cmd.Update(executionContext);
			if (!cmd.Enabled) {
				return;
			}
			await cmd.ExecuteAsync(executionContext);
			// The cancel flag is passed up so that each outer level stops too and the main command
			// can roll back.
			this.Cancelled = cmd.Cancelled;
			if (this.Cancelled) {
				return;
			}
			// After the base structure is filled, each base key is mapped to the equal key, but
			// only when FreieZuordnung holds.
			this.MakeIdentityAssignment();
		}

		private BriveVik.Projection.Projection GetProjection() {
			// Projects from this structure's base layer into the template's reference. Null means
			// no transformation, which covers equal references and either side lacking one.
			SpatialReference srcFrom = this.Struktur.BaseLayer.ProjectionSettings;
			SpatialReference srcTo = this.Vorlage.LogicalLayer.ProjectionSettings;
			if (object.Equals(srcFrom, srcTo) || srcFrom == null || srcTo == null) {
				return null;
			}
			if (srcFrom == null) {
				throw new InvalidOperationException();
			}
			if (srcTo == null) {
				throw new InvalidOperationException();
			}
			BriveVik.Projection.Projection projection = ProjectionCache.Instance.Get(srcFrom, srcTo);
			return projection;
		}

		public bool Cancelled { get; internal set; }

		public bool IsMainCommand { get; internal set; }

		private string KeyPostfix { get; set; }

		private int KeyLen { get; set; }

		private void OnDoCommandBasic() {
			BriveVik.Projection.Projection projection = this.GetProjection();

			// The reference decides whether one base element may belong to several districts:
			// MultiZuordnung keeps every hit, SimpleZuordnung only the last one.
			bool useMultiAssigns = (this.Struktur as AggregationStructure).Reference.UseMultiAssignment;

			// Polygon matching follows multi-assignment, except for point bases, which are always
			// matched by their representative point.
			bool useMultiMassignsMassive = useMultiAssigns;
			IZuordnung lZuordnungen = useMultiAssigns ? (IZuordnung)new MultiZuordnung() : new SimpleZuordnung();
			drawing.IMeasurementGraphicsSource graphicsSource = this.Vorlage.GetService<drawing.IMeasurementGraphicsSource>();
			var touchesPolygon = new WindowlessComponent.GetInPolygonHandler(WindowlessComponent.TouchesPolygonHandler);
			if (
				this.Struktur.BaseLayer is PointStructure ||
				this.Struktur.BaseLayer is ILogicalPointLayer) {
				//Da wird auf jeden Fall die Zuordnung über Punkte präferiert.
				useMultiMassignsMassive = false;
			}
			// An optional template mask limits which base elements are matched. It is reprojected
			// into this structure's reference only when a projection is needed and the mask
			// declares its own reference.
			PolyPolygonF maske = this.Vorlage?.Mask?.Mask;

			if (projection != null &&
				maske != null) {
				if (this.Vorlage.Mask.ProjectionSettings != null) {
					BriveVik.Projection.Projection projMask = ProjectionCache.Instance.Get(this.Vorlage.Mask.ProjectionSettings, this.Struktur.ProjectionSettings);
					//projMask: vonMaske nach Ziel
					if (!projMask.IsIdentity) {
						maske = maske.Transform(projMask);
					}
				}
			}

			IEnumerable<ILayerElement> baseElements = this.Struktur.BaseLayer.Elements.Cast<ILayerElement>();
			// For a logical base layer the mask test is left to hit testing. The layer is wrapped
			// in a temporary GeographicLayer under a new host, and only the elements of hits
			// inside the mask remain.
			if (maske != null && this.Struktur.BaseLayer is ILogicalLayer) {
				//Innerhalb der Maske befindliche Elemente der GeograLayer auswählen
				WindowlessHostControl root = new WindowlessHostControl();
				GeographicLayer gl = new GeographicLayer(this.Struktur.BaseLayer as ILogicalLayer);
				root.Root.AddChild(gl);
				baseElements = gl.GetChildsIn(maske, HitTestAccuracy.Default).Cast<MapObjectWrapper>().Select(_mow => _mow.Element);
			}

			// Bases that are not logical layers are tested element by element against the mask,
			// using the template's composite transform.
			bool useManuallyTransformedShape = (maske != null && !(this.Struktur.BaseLayer is ILogicalLayer));
			Matrix transformation = this.Vorlage.CompositeTransform;
			int count = 0;
			foreach (ILayerElement b in baseElements) {
				count++;
				// Waits for pending finalizers at every 1000th element, e.g. at counts 1000 and
				// 2000.
				if(useMultiMassignsMassive) {
					//Speicheranstieg bei vielen Elementen vermeiden
					if(count % 1000 == 0) {
						GC.WaitForPendingFinalizers();
					}
				}
				if (useManuallyTransformedShape == false ||
					WindowlessComponent.GetCurrentPolygonHandlerDelegate()(
						maske,
						new GeographicLayer.LayerElementGetInPolygonContext(b, transformation))) {
					if (useMultiMassignsMassive) {
						// The full shape is projected into the template's reference. The
						// unprojected shape is disposed at once, and the projected one after the
						// search.
						PolyPolygonF emukVollstaendig = ((IPolygonBound)b).Shape;
						if (projection != null) {
							PolyPolygonF emuk2 = emukVollstaendig.Transform(projection);
							emukVollstaendig.Dispose();
							emukVollstaendig = emuk2;
						}

						//Jedes Element (jede Fläche!) der Ergebnisstruktur untersuchen.
						//Das kann seeehr lange dauern!!
						List<WindowlessComponent> results = ((WindowlessContainer)this.Vorlage).GetChildsIn(touchesPolygon, emukVollstaendig, HitTestAccuracy.Default);

						// Only hits that wrap a map element become assignments, from the base key
						// to the converted district key.
						foreach (WindowlessComponent wc in results) {
							MapObjectWrapper mow = wc as MapObjectWrapper;
							if (mow != null) {
								lZuordnungen.AddZuordnung(b.Key, this.ToNewDistrictKey(mow.ElementKey));
							}
						}
						emukVollstaendig.Dispose();
					} else {
						// Point mode projects the representative point and picks template elements
						// there with a dummy styling context.
						drawing.PointF curPt = b.GetGeometricRepresentativePoint();

						if (projection != null) {
							curPt = projection.Transform(curPt);
						}
						var context = StylingContextExtensions.CreateDummyContext();
						PickArgs pa = new PickArgs(curPt, context, graphicsSource, 0.0f);

						ILayerElements collElems = ((IPickSupport)this.Vorlage.LogicalLayer).Pick(pa);

						foreach (ILayerElement item in collElems) {
							lZuordnungen.AddZuordnung(b.Key, this.ToNewDistrictKey(item.Key));
							if (useMultiAssigns == false) {
								//Sonst Quadratisches Aufsuchen, für nur einmalige Zuordnung!
								break;
							}
						}
					}

					// Progress uses integer division before the cast, e.g. 250 of 1000 elements
					// gives 25. Elements outside the mask skip both the progress report and the
					// cancel check.
					this.m_pea.Percent = (float)(100 * count / this.Struktur.BaseLayer.Elements.Count);
					this.ProgressChanged.Fire(this, this.m_pea);
					if (this.m_pea.Cancel) {
						//Einziges Negativ an dem Verfahren (Recursive)
						//Dass hier abgebrochene Operationen sehr lange dauern.
						break;
					}
				}
			}
			// On a cancel the collected pairs stay unused, so no assignment is written.
			this.Cancelled = m_pea.Cancel;
			if (this.m_pea.Cancel) {
				return;
			}
			this.MakeAssignments(lZuordnungen);
		}

		/// <summary>
		/// Zuordnung, bei der alle 'Kinder' automatisch
		/// des Elternelement zugeordnet werden.
		/// </summary>
		private void MakeIdentityAssignment() {
			// Nothing is assigned unless FreieZuordnung holds; the function returns each base key
			// itself as the only target.
			if (!this.FreieZuordnung) {
				return;
			}
			AssignmentHelper.AssignByFunction(this.Struktur, null, baseKey2 => new object[] { baseKey2 }, new DocumentBoundProgressReporter(this.Document), false, this.Document);
		}

		private void MakeAssignments(IZuordnung zuordnungen) {
			// Each base key is looked up in the collected pairs; keys with no hit yield no
			// targets.
			AssignmentHelper.AssignByFunction(this.Struktur, null, baseKey2 => zuordnungen.GetZuordnungen(baseKey2), new DocumentBoundProgressReporter(this.Document), false, this.Document);
		}

		private void SetKeySchema() {
			// Nested commands have AdaptKeySchema off, so only a main command adapts the schema.
			// It does so only for structures the factory allows and whose district data come from
			// a data source.
			if (!this.AdaptKeySchema) {
				return;
			}
			if (!EMAggregationStructureFactory.IsKeySchemaAllowed(this.Struktur)) {
				return;
			}
			DataSourceBasedDistrictDataProvider ddps;
			ddps = this.Struktur.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
			if (ddps == null) {
				return;
			}

			EMNummerFormatSetting emKeySchema = new EMNummerFormatSetting();
			// Digits follow the longest template key, but never fewer than 1, so a longest length
			// of 0 becomes 1.
			emKeySchema.Stellen = this.VorlageKeyLen;
			emKeySchema.Stellen = Math.Max(1, emKeySchema.Stellen);
			ddps.KeySchema = new Aggregation.AggregateData.TypeConverterKeySchema { KeySchemaConverter = emKeySchema };
		}

		static object ToNewDistrictKey(object elemKey, int keyLen, string keyPostfix)
		{
			// Null and DBNull come back unchanged. An empty string leaves key null, so it passes
			// through unchanged as well.
			if (elemKey.IsNullOrDBNull()) {
				return elemKey;
			}
			string key = elemKey.IsNullOrDBNullOrEmptyString() ? null : elemKey.ToString();
			// A positive keyLen pads shorter keys with '0', e.g. "7" with 3 gives "007", while
			// longer keys are not cut. A negative keyLen trims leading zeros, e.g. "007" gives
			// "7", and 0 keeps the text. Padding and trimming turn the key into a string.
			if (keyLen > 0 && key != null) {
				if (key.Length < keyLen) {
					elemKey = key.PadLeft(keyLen, '0');
				}
			}
			if (keyLen < 0 && key != null) {
				elemKey = key.TrimStart('0');
			}

			// The postfix is appended to the padded or trimmed text, so the steps above are kept
			// when a postfix is set. For example, "7" with keyLen 3 and postfix "x" gives "007x".
			if (!string.IsNullOrEmpty(keyPostfix) && key != null) {
				elemKey = elemKey.ToString() + keyPostfix;
			}
			return elemKey;
		}

		private object ToNewDistrictKey(object elemKey) {
			return ToNewDistrictKey(elemKey, this.KeyLen, this.KeyPostfix);
		}

		private void CreateDistricts() {
			SetKeySchema();
			// The search area is the root layer's placement, projected into the template's
			// reference if needed and grown by half its size on each side; e.g. 100 by 50 becomes
			// 200 by 100 around the same center.
			drawing.RectangleF displayBounds = this.Struktur.RootLayer.ParentPlacement;
			var projection = this.GetProjection();
			if (projection != null) {
				displayBounds = projection.TransformBounds(displayBounds);
			}
			displayBounds.Inflate(displayBounds.Width / 2, displayBounds.Height / 2);
			// Elements with a DBNull key are skipped. The rest count when their representative
			// point lies in the area or, failing that, when their bounds intersect it.
			foreach (ILayerElement le in this.Vorlage.LogicalLayer.Elements) {
				if (le.Key is DBNull) {
					continue;
				}
				if (!displayBounds.Contains(le.RepresentativePoint)) {
					if (!le.ParentPlacement.IntersectsWith(displayBounds)) {
						continue;
					}
				}
				// Only partially visible elements create districts. An existing district with the
				// converted key just takes the element's name; a new one takes that name or, if
				// there is none, the structure's default name.
				if (le.PartiallyVisible) {
					INameProperty inp = le as INameProperty;
					object districtKey = ToNewDistrictKey(le.Key);

					AggregationStructureElement ase = this.Struktur.Elements[districtKey] as AggregationStructureElement;
					if (ase != null) {
						if (inp != null) {
							ase.Name = inp.Name;
						}
					} else {
						AutoDistrictProperties adp = new AutoDistrictProperties(districtKey);
						if (inp != null) {
							adp.Name = inp.Name;
						} else {
							adp.Name = AggregationStructure.GetDefaultAggregateName(this.Struktur, adp.Key);
						}
						this.Struktur.DistrictPropertyStore.AddDistrictData(adp);
					}
				}
			}
		}

		private async Task OnFarboptimierungAsync(IWin32Window parentWindow) {
			// Runs color optimization of type GrenzenWieAndere with the document defaults, and
			// skips it without notice when that command is disabled.
			CommandFarboptimierung cmd = new CommandFarboptimierung(this.Struktur, this.Document);
			cmd.Options = CommandFarboptimierung.GetDefaultOptions(this.Document, this.Struktur);
			cmd.Options.Typ = FarboptimierungOptionen.Optimierungstyp.GrenzenWieAndere;
			cmd.Update(parentWindow);
			if (!cmd.Enabled) {
				return;
			}
			await cmd.ExecuteAsync(parentWindow, false);
		}

		private void OnApplyBaseColors() {
			// Colors come from base elements whose key equals this element's key converted with
			// this key length and the inner postfix; an empty postfix uses the key as is. E.g. key
			// "7", KeyLen 3, postfix "00" looks up "00700".
			if (this.Basisstruktur == null) {
				return;
			}
			string postfix = this.GetInnerCmdPostfix();
			foreach (AggregationStructureElement est in this.Struktur.Elements) {
				object newKey = est.Key;
				if (!string.IsNullOrEmpty(postfix)) {
					newKey = ToNewDistrictKey(est.Key, this.KeyLen, postfix);
				}
				AggregationStructureElement baseElem = this.Basisstruktur.Elements[newKey] as AggregationStructureElement;
				if (baseElem != null) {
					est.PropFill = baseElem.PropFill;
				}
			}
		}

		private async Task OnLeereLoeschenAsync() {
			// Runs without an execution context, and only when that command is enabled.
			CommandLeereDistrikteLoeschen cmd = new CommandLeereDistrikteLoeschen(this.Struktur, this.Document);
			cmd.Update((IExecutionContext)null);
			if (!cmd.Enabled) {
				return;
			}
			await cmd.ExecuteAsync((IExecutionContext)null);
		}

		/// <summary>
		/// Weak event, set up in the constructor, that reports every progress step and the final
		/// 100 percent.
		/// </summary>
		public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

		#region Hilfsklassen, Helfer


		/// <summary>
		/// Simple-Zuordnung sieht 1:1 zu Zuordnung vor.
		/// -> weil jedem Basiselement ein Structure-Element zugeordnet wird.
		/// </summary>
		private class SimpleZuordnung : IZuordnung {
			/// <summary>
			/// The last assignment for a key wins, so lookups yield zero or one target.
			/// </summary>
			Dictionary<object, object> m_z = new Dictionary<object, object>(LTGeneralKeyComparer.Instance);

			#region IZuordnung Member

			public void AddZuordnung(object von, object nach) {
				this.m_z[von] = nach;
			}

			public IEnumerable<object> GetZuordnungen(object baseKey) {
				object res;
				if (!m_z.TryGetValue(baseKey, out res)) {
					yield break;
				}
				yield return res;
			}

			#endregion
		}

		private class MultiZuordnung : IZuordnung {
			/// <summary>
			/// Keeps all targets for each base key, compared by the same general key comparer for
			/// keys and values.
			/// </summary>
			MultiValueDictionary<object, object> m_z =
				new MultiValueDictionary<object, object>(
					LTGeneralKeyComparer.Instance, LTGeneralKeyComparer.Instance);

			#region IZuordnung Member

			public void AddZuordnung(object von, object nach) {
				this.m_z.Add(von, nach);
			}

			public IEnumerable<object> GetZuordnungen(object baseKey) {
				return this.m_z.GetValues(baseKey);
			}

			#endregion
		}

		/// <summary>
		/// Objektpaar, bei dem das eine einem 1 oder n anderen zugestzt wird.
		/// </summary>
		private interface IZuordnung {
			/// <summary>
			/// Collects base-key to district-key pairs during matching; GetZuordnungen later feeds
			/// AssignByFunction.
			/// </summary>
			void AddZuordnung(object von, object nach);

			IEnumerable<object> GetZuordnungen(object baseKey);
		}
		#endregion

	}
}
