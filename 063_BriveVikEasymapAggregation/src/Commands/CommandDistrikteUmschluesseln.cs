/*
 * Re-keys the districts of an aggregation structure with a chosen key-change algorithm. OnExecute
 * registers the available algorithms and runs DoUmschluesselung with progress connected. When a
 * parent window exists, the user first picks one algorithm in a wizard and fills in its property
 * pages. DoUmschluesselung computes every new key first, then moves each affected district to a
 * unique temporary key, and only then sets the final keys. If a target key is already taken, the
 * district is merged into the existing one. Districts emptied by such merges are collected in
 * m_removeDistricts and deleted at the end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Comparison;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Commands.Bearbeiten.KeyChangeAlgorithms;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Components.PropertyPages;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands {
	[CommandOrdinalAttribute(21)]
	[Category("04a_Bearbeiten_Distrikte")]
	public class CommandDistrikteUmschluesseln : AggregationStructureCommand, IProgressReporter {
		/// <summary>
		/// Non-null only while DoUmschluesselung runs; AssignToNewKey adds to it through a
		/// null-conditional call, so emptied districts are collected only during a run.
		/// </summary>
		private List<object> m_removeDistricts;
		private readonly List<IUmschluesselungSchema> m_keyChangeAlgorithms = new List<IUmschluesselungSchema>();

		public CommandDistrikteUmschluesseln(EMAggregationStructureComponent astSrc, EMDocument doc)
			: base(astSrc, doc, AggregationStructureCommand.ToCmdName(Command_Resources.Kat_Bearbeiten, Command_Resources.CommandDistrikteUmschluesselnDesc)) {
			ProgressChanged = new WeakEvent<ProgressEventHandler>();
			// Default algorithm, used unchanged when OnExecute runs without a parent window and no
			// wizard replaces it.
			UmschluesselungSchema = new UmschluesselungNachRichtung(astSrc);
		}

		protected override string GetXamlImageContent() {
			return Command_Resources.DistrikteNummerieren;
		}

		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			UmschluesselungSchema = null;
		}

		protected override bool CalcEnabled {
			// Besides the base conditions, the district property store must be modifiable, since
			// every key change goes through it.
			get { return base.CalcEnabled && CanModifyDistrictPropertyStore; }
		}

		public void RegisterAlgorithm(IUmschluesselungSchema algo) {
			m_keyChangeAlgorithms.Add(algo);
		}

		public IEnumerable<IUmschluesselungSchema> RegisteredAlgorithms {
			get { return m_keyChangeAlgorithms; }
		}

		public IEnumerable<IUmschluesselungSchema> RegisteredUsableAlgorithms {
			get { return RegisteredAlgorithms.Where(algo => algo.Usable); }
		}

		public IUmschluesselungSchema UmschluesselungSchema { get; set; }

		public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

		private AggregationStructure PhysicalStructure {
			get { return (AggregationStructure)Struktur; }
		}

		private bool SetNewKey(object oldKey, object NewKey) {
			// A DBNull key cannot be renamed; returning false reports the failure to the caller.
			if (oldKey is DBNull) {
				return false;
			}
			return PhysicalStructure.DistrictPropertyStore.ChangeDistrictKey(oldKey, NewKey);
		}

		private bool AssignToNewKey(object oldKey, object NewKey) {
			if (oldKey is DBNull) {
				return false;
			}
			object[] newKeyCol = new object[] { NewKey };
			// The old district's segments become a lookup set, so the predicate below selects
			// exactly them and the mapping sends each one to the single new key.
			Dictionary<object, object> segments = PhysicalStructure.DualReference.ContainedSegments(oldKey).Cast<object>().ToDictionary(segment => segment);
			AssignmentHelper.AssignByFunction(PhysicalStructure,
				segment => segments.ContainsKey(segment),
				segment => newKeyCol,
				(IProgressReporterEx)null, false);
			// If every segment moved, the old district is queued for removal after all passes.
			// Otherwise the remainder keeps its own district under the first free suffixed key:
			// with 12_1 taken, it becomes 12_2.
			if (PhysicalStructure.IsAggregateEmpty(oldKey)) {
				m_removeDistricts?.Add(oldKey);
			} else {
				int suffix = 1;
				while (PhysicalStructure.Elements[string.Format("{0}_{1}", NewKey, suffix)] != null) {
					suffix++;
				}
				SetNewKey(oldKey, string.Format("{0}_{1}", NewKey, suffix));
			}
			return true;
		}

		private bool AskProperties(IWin32Window parentWindow) {
			List<IUmschluesselungSchemaWrapperComponent> wrappers = new List<IUmschluesselungSchemaWrapperComponent>();
			foreach (IUmschluesselungSchema schema in RegisteredUsableAlgorithms) {
				wrappers.Add(new IUmschluesselungSchemaWrapperComponent(schema));
			}
			WizardDialog wizard = new WizardDialog();
			SelectTypedNodeObjectPage selectPage = new SelectTypedNodeObjectPage(typeof(IUmschluesselungSchemaWrapperComponent), wrappers) {
				SelectedObject = wrappers.FirstOrDefault(),
				Caption = Command_Resources.CommandDistrikteUmschluesselnDlgCaption,
				Description = Command_Resources.CommandDistrikteUmschluesselnDlgDescription
			};
			wizard.Pages.Add(selectPage);
			wizard.WizardMode = default(WizardModes);
			InitWizardDialog(wizard, GetXamlImageContent(), false);
			wizard.ApplyPageCaption = true;
			wizard.ApplyPageDescription = true;
			// Placeholder second page so the selection page offers Next instead of Finish;
			// Page_NextPressed replaces it with the chosen algorithm's own pages.
			wizard.Pages.Add(new WizardPage());
			selectPage.NextPressed += Page_NextPressed;
			selectPage.CanFinish = false;
			try {
				if (wizard.ShowDialog(parentWindow) != DialogResult.OK) {
					return false;
				}
			} finally {
				// The handler is detached and the wizard disposed whether the dialog was
				// confirmed, cancelled or threw.
				selectPage.NextPressed -= Page_NextPressed;
				wizard.Dispose();
			}
			return true;
		}

		private void Page_NextPressed(object sender, CancelEventArgs e) {
			SelectTypedNodeObjectPage selectPage = sender as SelectTypedNodeObjectPage;
			if (selectPage == null) {
				return;
			}
			WizardDialog wizard = selectPage.ParentWizard;
			if (wizard == null) {
				return;
			}
			// Drops pages from an earlier choice or the placeholder, so going back and picking
			// another algorithm does not stack pages.
			while (wizard.PageCount > 1) {
				wizard.RemovePage(wizard.Pages[1]);
			}
			IUmschluesselungSchemaWrapperComponent wrapper = selectPage.SelectedObject as IUmschluesselungSchemaWrapperComponent;
			if (wrapper == null) {
				return;
			}
			UmschluesselungSchema = wrapper.Tag;
			IUmschluesselungSchemaPropertyPages propertyPages = UmschluesselungSchema as IUmschluesselungSchemaPropertyPages;
			if (propertyPages == null) {
				return;
			}
			foreach (WizardPage page in propertyPages.GetPropertyPages(this)) {
				wizard.Pages.Add(page);
			}
			// An algorithm without property pages leaves only the selection page, so the wizard
			// finishes directly.
			if (wizard.Pages.Count == 1) {
				wizard.GoFinish();
			} else {
				wizard.NextPage = wizard.Pages[1];
			}
			UmschluesselungNachRichtungHierarch hierarchical = UmschluesselungSchema as UmschluesselungNachRichtungHierarch;
			// The hierarchical algorithm's key sequence receives the structure's own key-part
			// length as informational length.
			if (hierarchical != null) {
				EMAggregationStructureSurrogate surrogate = new EMAggregationStructureSurrogate(Struktur, true);
				((UmschluesselungNachRichtung.DefKeySequence)hierarchical.KeySequence).SetInformationalSchluessellaenge(surrogate.SchluessellaengeEigenanteil);
			}
		}

		private object CheckHierarchicalKey(object k, HierarchicalKeyBinding hkb) {
			if (k == null || hkb == null) {
				return k;
			}
			// Brings the key to the binding's KeyLen, cutting on CutSide or padding with FillChar.
			return HierarchicalKeyBinding.Lengthen(k.ToString(), hkb.KeyLen, hkb.CutSide, hkb.FillChar);
		}

		private bool IsNewKeyValid(object key) {
			if (key is DBNull) {
				return true;
			}
			// A length of zero or less means no limit; with a limit of 4, "1234" passes and
			// "12345" fails.
			if (Struktur.InformationalHierarchicalKeyLen <= 0) {
				return true;
			}
			string keyText = key.ToString();
			return keyText.Length <= Struktur.InformationalHierarchicalKeyLen;
		}

		private HierarchicalKeyBinding GetHierarchicalKeyBinding() {
			// Only a negative length skips the lookup; zero still searches for a binding.
			if (Struktur.InformationalHierarchicalKeyLen < 0) {
				return null;
			}
			return HierarchicalKeyBinding.Find(Document, Struktur);
		}

		private void ReportProgress(ProgressEventArgs progressArgs, ref int progressStep) {
			// The denominator assumes three passes over all elements: with 10 elements, step 15
			// gives 100·15/30 = 50 percent. The step is incremented after use.
			progressArgs.Percent = 100f * progressStep++ / (3f * (float)PhysicalStructure.Elements.Count);
			ProgressChanged.Fire(this, progressArgs);
		}

		private void DoUmschluesselung(IWin32Window parentWindow) {
			if (UmschluesselungSchema == null) {
				throw new InvalidOperationException("768596893: UmschluesselungSchema==null");
			}
			Dictionary<object, object> temporaryKeys = new Dictionary<object, object>();
			int progressStep = 0;
			int failedCount = 0;
			int changedCount = 0;
			ProgressEventArgs progressArgs = new ProgressEventArgs(this, string.Empty) { Text = SolidCaption };
			HierarchicalKeyBinding keyBinding = GetHierarchicalKeyBinding();
			m_removeDistricts = new List<object>();
			// Paired with EndGetKeys in the finally block, so the algorithm's run ends even when a
			// pass throws.
			UmschluesselungSchema.StartGetKeys();
			try {
				// Maps each old key to its computed new key, compared with LTGeneralKeyComparer.
				Dictionary<object, object> newKeys = new Dictionary<object, object>((int)PhysicalStructure.Elements.Count, LTGeneralKeyComparer.Instance);
				foreach (ILayerElement element in PhysicalStructure.Elements) {
					// Fully locked elements and DBNull keys keep their key but still advance the
					// progress.
					if (!IsVollGesperrt(element) && !(element.Key is DBNull)) {
						object newKey = UmschluesselungSchema.GetNewKey(element.Key);
						if (!(newKey is DBNull)) {
							IKeySchema keySchema = PhysicalStructure.DistrictPropertyStore as IKeySchema;
							if (keySchema != null) {
								newKey = keySchema.AdaptToSchema(newKey);
							}
						}
						if (!(newKey is DBNull) && keyBinding != null) {
							newKey = CheckHierarchicalKey(newKey, keyBinding);
						}
						// Keys longer than the hierarchical length count as failures and stay
						// unchanged.
						if (IsNewKeyValid(newKey)) {
							newKeys[element.Key] = newKey;
						} else {
							failedCount++;
						}
					}
					ReportProgress(progressArgs, ref progressStep);
				}
				// Checks stay suspended while districts carry GUID keys outside the hierarchical
				// format; the finally block resumes them in ThrowException mode.
				HierarchicalKeyBinding.SuspendHierarchicalKeyChecks(Document);
				// Iterates a snapshot because renaming changes the collection. Moving every
				// affected district to a unique GUID first lets districts swap keys, e.g. 1→2 and
				// 2→1, without one rename hitting the other's still-present key.
				foreach (ILayerElement element in PhysicalStructure.Elements.Cast<ILayerElement>().ToArray()) {
					if (newKeys.ContainsKey(element.Key)) {
						string temporaryKey = Guid.NewGuid().ToString();
						// Counts attempts, including ones that fail just below.
						changedCount++;
						if (!SetNewKey(element.Key, temporaryKey)) {
							failedCount++;
							continue;
						}
						temporaryKeys[temporaryKey] = newKeys[element.Key];
					}
					ReportProgress(progressArgs, ref progressStep);
				}
				foreach (ILayerElement element in PhysicalStructure.Elements.Cast<ILayerElement>().ToArray()) {
					if (temporaryKeys.ContainsKey(element.Key)) {
						object targetKey = temporaryKeys[element.Key];
						// With no district holding the target key, a plain rename is enough.
						// Otherwise the segments are merged into the existing district.
						if (PhysicalStructure.Elements[targetKey] == null) {
							SetNewKey(element.Key, targetKey);
						} else {
							AssignToNewKey(element.Key, targetKey);
						}
						ReportProgress(progressArgs, ref progressStep);
					}
				}
				// Removal waits until every rename is done, so no pass meets a deleted district.
				foreach (object district in m_removeDistricts) {
					PhysicalStructure.DistrictPropertyStore.RemoveDistrict(district);
				}
				// Failures are reported only when a window exists, as failed count against
				// attempted count.
				if (failedCount > 0 && parentWindow != null) {
					string message = string.Format(Command_Resources.AVonBGebietsnummernKonntenNichtGeaendertWerden, failedCount, changedCount);
					MessageBox.Show(parentWindow, message, SolidCaption);
				}
			} finally {
				UmschluesselungSchema.EndGetKeys();
				m_removeDistricts = null;
				HierarchicalKeyBinding.ResumeHierarchicalKeyChecks(Document, true, HierarchicalKeyBinding.ErrorResolutionModes.ThrowException);
				progressArgs.Finished = true;
				ProgressChanged.Fire(this, progressArgs);
			}
		}

		private void RegisterAlgorithms() {
			// Cleared first so repeated executions do not register the algorithms twice; each run
			// builds fresh instances for the current structure.
			m_keyChangeAlgorithms.Clear();
			RegisterAlgorithm(new UmschluesselungNachRichtung(Struktur));
			RegisterAlgorithm(new UmschluesselungNachRichtungHierarch(Struktur,
				(EMAggregationStructureComponent)StructuralTree.GetDirectDependentLayers(PhysicalStructure, AlleStrukturen).FirstOrDefault()));
			RegisterAlgorithm(new UmschluesselnNachTabelle(Struktur));
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs) {
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}
			// Dispose sets the schema to null; after that the command does nothing.
			if (UmschluesselungSchema == null) {
				return;
			}
			RegisterAlgorithms();
			IWin32Window parentWindow = commandExecuteArgs.GetParentWindow();
			// Without a parent window no wizard is shown and the current schema is used. A
			// cancelled wizard stops before any change is made.
			if (parentWindow != null && !AskProperties(parentWindow)) {
				return;
			}
			using (new ComplexActionAutoWrapper(Document, SolidCaption)) {
				// Progress is disconnected in finally even if re-keying throws.
				ConnectProgess(this);
				try {
					DoUmschluesselung(parentWindow);
				} finally {
					DisconnectProgess(this);
				}
			}
		}

		/// <summary>
		/// Wraps an algorithm for the wizard's selection list: Tag holds the algorithm, Caption
		/// shows its description, and the icon comes from the algorithm when it provides one.
		/// </summary>
		private class IUmschluesselungSchemaWrapperComponent : LTComponent, IIconProvider {
			public IUmschluesselungSchemaWrapperComponent(IUmschluesselungSchema us) {
				Tag = us;
				Name = us.GetType().Name;
				Caption = us.Description;
				// The arrow is substituted only when the default font has its glyph; otherwise the
				// ASCII "->" stays.
				if (Control.DefaultFont.DoesGlyphExist('→')) {
					Caption = Caption.Replace("->", "→");
				}
			}

			public IUmschluesselungSchema Tag { get; internal set; }

			IImage IIconProvider.GetIcon(IconProviderArgs args) {
				IIconProvider iconProvider = Tag as IIconProvider;
				if (iconProvider != null) {
					return iconProvider.GetIcon(args);
				}
				return null;
			}
		}
	}
}
