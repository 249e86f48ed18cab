/*
 * Creates a legend component for an analysis or diagram and data-binds it to that source.
 * LegendFactory.Create uses a preset Analyse or lets the user pick one in a tree dialog, which
 * CheckInsertObject filters against the subclass's allowed-binding table. The legend type comes
 * from the first table entry whose analysis type matches; Create then sets the caption and class
 * display flags and prepares a binder. Finish registers and binds that binder, applies app
 * defaults with a header macro text, lays out the legend and clears Analyse. Subclasses supply the
 * table, an icon and small post-creation tweaks.
 */
using System;
using System.Collections.Generic;

using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common.UIDescriptors;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Easymap.App.Scripting.WindowlessComponents.Special;
using BriveVik.Common.Help;
using BriveVik.Common.Graphics;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Utilities;
using BriveVik.Easymap.App.DataBinding;
using System.Windows.Forms;
using BriveVik.Easymap.App.Factories;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Common;
using BriveVik.Classify;

using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements;
using LegendElements_Resources = BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements.LegendElements_Resources;

namespace BriveVik.Easymap.App.LegendElements
{
	/// <summary>
	/// Generic base for legend factories; each subclass provides its own allowed-binding table, and
	/// Analyse plus m_binding carry state from Create to Finish.
	/// </summary>
	public abstract class LegendFactory<ElementType, ControlUIType> : EMElementFactory<ElementType, ControlUIType>
		where ControlUIType : BaseLegendKlassifizierungUI, new()
		where ElementType : BaseLegendComponent, new()
	{
		private BaseDataBinder m_binding;

		internal abstract List<AllowedLegentToAnalysisBinding> GetSpecificAllowedBindings();

		internal static void AddAllowedBinding(Type tAnalysis, Type tLegend, List<AllowedLegentToAnalysisBinding> AllowedBindings)
		{
			// Overload for entries without the univariate restriction; entries are appended, so
			// call order defines table order.
			AllowedLegentToAnalysisBinding ab = new AllowedLegentToAnalysisBinding();
			ab.tAnalysis = tAnalysis;
			ab.tLegend = tLegend;
			ab.RequiresUnivariat = false;
			AllowedBindings.Add(ab);
		}

		internal static void AddAllowedBinding(Type tAnalysis, Type tLegend, Boolean requiresUnivariat, List<AllowedLegentToAnalysisBinding> AllowedBindings)
		{
			// Same as the overload above, but lets the entry demand a univariate analysis.
			AllowedLegentToAnalysisBinding ab = new AllowedLegentToAnalysisBinding();
			ab.tAnalysis = tAnalysis;
			ab.tLegend = tLegend;
			ab.RequiresUnivariat = requiresUnivariat;
			AllowedBindings.Add(ab);
		}

		private Boolean Matches(object obj, AllowedLegentToAnalysisBinding ab, HashSet<Type> forbiddenTypes)
		{
			// A null legend type marks the analysis type as excluded; forbiddenTypes is shared
			// across the caller's loop, so the exclusion also holds for every later entry.
			if (ab.tLegend == null)
			{
				forbiddenTypes.Add(ab.tAnalysis);
			}

			// Forbidden types are checked before the match, so an excluding entry also rejects its
			// own type: it adds the type, then finds it forbidden.
			Boolean bForbidden = false;
			foreach(Type tForbidden in forbiddenTypes)
			{
				// |= keeps the flag true once any forbidden type matched.
				bForbidden |= obj.GetType().MatchType(tForbidden);
			}

			if (bForbidden)
				return false;

			if (obj.GetType().MatchType(ab.tAnalysis))
			{
				// Only an explicit false from IsUnivariat rejects; a null (undetermined) result is
				// accepted.
				if (ab.RequiresUnivariat)
				{
					Boolean? bIsUnivariat = (obj as IAnalysis).IsUnivariat();
					if (bIsUnivariat != null && bIsUnivariat == false)
						return false;
				}

				return true;
			}

			return false;
		}

		private void CheckInsertObject(object obj, System.ComponentModel.CancelEventArgs args)
		{
			// A fresh set per candidate object, so exclusions never carry over between objects.
			HashSet<Type> forbiddenTypes = new HashSet<Type>();

			// The object is accepted as soon as any entry matches; table order only matters
			// through the forbidden types collected on the way.
			foreach (AllowedLegentToAnalysisBinding ab in GetSpecificAllowedBindings())
			{			
				if (Matches(obj, ab, forbiddenTypes))
					return;
			}

			// Cancelling tells the selection dialog to refuse this object.
			args.Cancel = true;
		}

		public override void Finish(object[] createdObjects)
		{
			base.Finish(createdObjects);

			// m_binding is the binder Create prepared for the newly created legend.
			Document.DataBindingManager.DataBindings.Add(m_binding);
			m_binding.Bind();

			BaseLegendKlassifizierungUI ui = m_ControlUI;
			// Defaults are applied to the legend held by the control UI; Analyse is still set
			// here, which InitWithAppDefaults needs for the header macro text.
			this.InitWithAppDefaults(ui.Legende);

			ui.Legende.PerformLayout();

			// Clearing Analyse makes the next Create open the selection dialog again instead of
			// reusing this source.
			this.Analyse = null;
		}
		
		protected override void InitWithAppDefaults(WindowlessComponent wc)
		{
			base.InitWithAppDefaults(wc);

			BaseLegendComponent blc = (BaseLegendComponent)wc;

			// Stays null unless Analyse is an Analysis, so diagram sources get no macro header
			// text.
			string makroText = null;

			Analysis analysis = (Analyse as Analysis);
			if (analysis != null)
			{
				IClassifiedAnalysisLegend ccl = blc as IClassifiedAnalysisLegend;
				// Legends that are not IClassifiedAnalysisLegend pass the zero EditedFeature
				// value.
				EditedFeature editedFeature = ccl == null ? 0 : ccl.EditedFeature;

				makroText = AnalysisLayerLegendBoundScriptingContext.GetDefaultLegendHeaderMakroText(analysis, editedFeature, blc);
			}

			blc.InitWithAppDefaults(makroText);
		}

		public ILTComponent Analyse { get; set; }

		private static WindowlessComponent GetWindowlessComponent(object o)
		{
			// Resolves a windowless component directly, or an analysis to its layer; anything else
			// yields null.
			WindowlessComponent wc = o as WindowlessComponent;
			if (wc != null)
				return wc;

			Analysis analysis = o as Analysis;
			if (analysis != null)
			{
				return analysis.AnalyseLayer;
			}

			return null;
		}
		private static Type[] s_possibleBaseTypes = new Type[] { typeof(Analysis), typeof(BaseDiagramComponent) };
		protected void SetHelpProviderSpecial(WizardDialog dlg)
		{
			// The help keyword comes from the first entry whose legend type carries a help
			// attribute; later entries are not checked.
			foreach (AllowedLegentToAnalysisBinding ab in GetSpecificAllowedBindings())
			{
				LTHelpAttribute att = LTHelpAttribute.GetHelpAttributeForType(ab.tLegend);
				if (att != null)
				{
					dlg.SetHelpProvider(att.HelpKeyword);
					return;
				}				
			}
		}
		public override object Create(WindowlessComponentFactory factory)
		{
			// Resets the type state kept in the base factory; m_typeCreate is set later, before
			// base.Create.
			base.ResetType();

			BaseLegendComponent blc = null;

			if (Analyse == null)
			{
				// The dialog offers objects of the types Analysis and BaseDiagramComponent;
				// CheckInsertObject further filters them by the binding table.
				SelectTreeItem dlg = new SelectTreeItem(s_possibleBaseTypes, this.Document);
				dlg.AutoFillCaption = false;
				dlg.Caption = LegendElements_Resources.ChooseAnalysis;
				dlg.Text = dlg.Caption;
				dlg.Description = LegendElements_Resources.ChooseAnalysisDescription;
				dlg.Text = LegendElements_Resources.InsertLegend;

				SetHelpProviderSpecial(dlg);

				dlg.CaptionImageIconProvider = this;

				dlg.TypeDescriptor = AnalysisUIDescriptor.Default;

				// Null-conditional access leaves CurrentContainer null when there is no document,
				// active page or map container.
				dlg.CurrentContainer = Document?.ActivePage?.MapContainer?.Root;
				dlg.InitialFilterAktuellesBlatt = true;
				dlg.SelectObjectHandler = CheckInsertObject;

				// With no selectable item the user gets an error and nothing is created.
				int iItemCount = dlg.ItemsAvailable();
				if (iItemCount == 0)
				{
					MessageBox.Show(Document.Form, LegendElements_Resources.ErrorInsertLegend, System.Windows.Forms.Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Stop);
					return null;
				}
				else if (iItemCount == 1 && dlg.SelectedObject != null || dlg.ShowDialog(Document.Form) == DialogResult.OK)
				{
					// Reached either when exactly one item is available and already preselected,
					// so no dialog is shown, or when the user confirmed the dialog; && binds
					// tighter than ||.
					Analyse = dlg.SelectedObject;
				}
				else
				{
					Analyse = null;
				}
			}

			// Covers a cancelled dialog.
			if (Analyse == null)
				return null;

			Type tLegend = null;
			// The first entry whose analysis type matches decides the legend type, so a more
			// specific type must be listed before a more general one; forbidden types and the
			// univariate flag are not checked here.
			foreach (AllowedLegentToAnalysisBinding ab in GetSpecificAllowedBindings())
			{
				if (Analyse.GetType().MatchType(ab.tAnalysis))
				{
					tLegend = ab.tLegend;
					break;
				}
			}

			// Also hit when the matching entry has a null legend type, such as an excluded type
			// set directly through Analyse.
			if (tLegend == null)
			{
				MessageBox.Show(Document.Form, LegendElements_Resources.ErrorInsertLegend, System.Windows.Forms.Application.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
				Analyse = null;
				return null;
			}

			// Tells base.Create which concrete legend type to instantiate.
			this.m_typeCreate = tLegend;
			blc = (BaseLegendComponent)base.Create(factory);

			if (blc != null)
			{
				// E.g. LegendGenericName "Legend" gives "Legend 1", which GetNextCaption receives
				// together with the node manager to produce the caption actually used.
				string csName = string.Format("{0} 1", blc.LegendGenericName);
				blc.Caption = LTComponentHelper.GetNextCaption(Document.NodeManager, csName, false);

				IClassifiedAnalysisLegend classifiedLegend = blc as IClassifiedAnalysisLegend;				
				LegendKlassifizierung klassifizierung = blc as LegendKlassifizierung;

				// Display flags are only adjusted for legends that are both classified and a
				// LegendKlassifizierung.
				if (classifiedLegend != null && klassifizierung != null)
				{
					Klassifizierung k = IClassifiedAnalysisLegendExtensions.GetKlassifizierung(classifiedLegend.EditedFeature, Analyse as IKlassifizierteAnalyseImplementationProvider);

					// No classification for the legend's edited feature: if the analysis has no
					// implementation or no aspect for that feature, the combination is refused;
					// otherwise class bounds and labels are hidden.
					if (k == null)
					{
						if (Analyse is IKlassifizierteAnalyseImplementationProvider)
						{
							IKlassifizierteAnalyseImplementation analysisImplementation = (Analyse as IKlassifizierteAnalyseImplementationProvider).AnalysisImplementation;
							if(analysisImplementation == null || analysisImplementation.GetAspectIndexByEditedFeature(classifiedLegend.EditedFeature, EditedFeatureMatchMode.EditedFeaturesMatchEvenIfNoFlagsMatch) < 0)
							{
								MessageBox.Show("Dieser Legendentyp kann nicht mit der gewählten Analyse verbunden werden.");
								Analyse = null;
								return null;
							}
						}

						klassifizierung.ShowKlassengrenzen = false;
						klassifizierung.ShowBezeichnung = false;
					}
					else
					{
						// Classification not data-bound: class bounds are hidden, class labels
						// shown.
						if (!k.IsDataBound())
						{
							klassifizierung.ShowKlassengrenzen = false;
							klassifizierung.ShowBezeichnung = true;
						}
						else
						{
							// A single class with neither von nor bis has no bounds to show; its
							// label is shown only when non-blank. Other data-bound classifications
							// keep the created defaults.
							if (k.Klassen.Count == 1 && k[0].von == null && k[0].bis == null)
							{
								klassifizierung.ShowKlassengrenzen = false;
								klassifizierung.ShowBezeichnung = !string.IsNullOrWhiteSpace(k[0].bezeichnung);
							}
						}
					}
				}
			}

			if (blc == null)
				return null;

			// The binder type follows the source kind; a preset Analyse that is neither kind
			// throws.
			if (Analyse is Analysis)
			{
				m_binding = new LegendBinding();
			}
			else if (Analyse is BaseDiagramComponent)
			{
				m_binding = new DiagramLegendBinding();
			}
			else
			{
				throw new NotSupportedException();
			}

			m_binding.Document = Document;
			// The binder links source and legend by their names, not by references.
			m_binding.BindFrom = Analyse.Name;
			// Create has already returned when blc is null, so blc is set here.
			m_binding.BindTo = blc.Name;
			return blc;
		}
	}

	/// <summary>
	/// Colour-class legend factory; it also accepts diagram components and uses a diagram-specific
	/// control UI for them.
	/// </summary>
	public class FarbklassenLegendeLegendFactory : LegendFactory<DummyLegendComponent, BaseLegendKlassifizierungUI>
	{
		/// <summary>
		/// Shared by all instances and filled once by the static constructor.
		/// </summary>
		private static List<AllowedLegentToAnalysisBinding> AllowedBindings = new List<AllowedLegentToAnalysisBinding>();
		/// <summary>
		/// Both diagram component types map to the same legend type.
		/// </summary>
		static FarbklassenLegendeLegendFactory()
		{
			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.TextuelleSymbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMMapbasedTextuelleSymbolanalyseFkLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Recordbased.TextuelleSymbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedTextuelleSymbolanalyseFkLegend), AllowedBindings);

			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.BostonGridFlaechenfaerbung), typeof(Easymap.Controls.WindowlessComponents.EMBostonGridLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.MultiFlaechenfarbung), typeof(Easymap.Controls.WindowlessComponents.EMMultiFlaechenfarbungFkLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.EinfacheFlaechenfarbung), typeof(Easymap.Controls.WindowlessComponents.EMEinfacheFlaechenfarbungFkLegend), AllowedBindings);

			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.Symbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMMapbasedSymbolanalyseFkLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.Diagrammanalyse), typeof(Easymap.Controls.WindowlessComponents.EMMapbasedDiagrammanalyseFkLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Recordbased.Symbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedSymbolanalyseFkLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Recordbased.Diagrammanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedDiagrammanalyseFkLegend), AllowedBindings);

			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.EinfacheLinienfaerbung), typeof(Easymap.Controls.WindowlessComponents.EMEinfacheLinienfaerbungFkLegend), AllowedBindings);

			AddAllowedBinding(typeof(Rasteranalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedRasteranalyseFkLegend), AllowedBindings);
			AddAllowedBinding(typeof(Graphanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedGraphanalyseFkLegend), AllowedBindings);
			AddAllowedBinding(typeof(Heatmapanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedHeatmapanalyseFkLegend), AllowedBindings);
			AddAllowedBinding(typeof(Isolinienanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedIsolinienanalyseFkLegend), AllowedBindings);

			// Diagramme
			AddAllowedBinding(typeof(DataSourceBoundDiagramComponent), typeof(Easymap.Controls.WindowlessComponents.EMDiagramComponentFkLegend), AllowedBindings);
			AddAllowedBinding(typeof(AnalysisBoundDiagramComponent), typeof(Easymap.Controls.WindowlessComponents.EMDiagramComponentFkLegend), AllowedBindings);
		}

		internal override List<AllowedLegentToAnalysisBinding> GetSpecificAllowedBindings()
		{
			return AllowedBindings;
		}

		/// <summary>
		/// Runs after the base defaults so the sample value mode set here is not overwritten by
		/// them.
		/// </summary>
		protected override void InitWithAppDefaults(WindowlessComponent wc)
		{
			base.InitWithAppDefaults(wc);

			LegendKlassifizierung lk = wc as LegendKlassifizierung;
			if (lk != null)
			{
				lk.LegendSampleValueMode = LegendSampleValueModes.LegendStandard;
			}
		}

		protected override BaseLegendKlassifizierungUI CreateControlUI()
		{
			// Depends on Analyse being set when the control UI is created.
			if (Analyse is BaseDiagramComponent)
			{
				return new DiagramLegendControlUI();
			}
			else
			{
				return base.CreateControlUI();
			}
		}
				
		protected override IImage InternalGetIcon(IconProviderArgs args)
		{
			return StaticIcons.GetFarblegendeIcon(args);
		}
	}

	
	/// <summary>
	/// Size legend factory; after creation it may turn on sample values for classless size
	/// classifications.
	/// </summary>
	public class SizeLegendeLegendFactory : LegendFactory<DummyLegendComponent, BaseLegendKlassifizierungUI>
	{
		/// <summary>
		/// Shared by all instances and filled once by the static constructor.
		/// </summary>
		private static List<AllowedLegentToAnalysisBinding> AllowedBindings = new List<AllowedLegentToAnalysisBinding>();
		static SizeLegendeLegendFactory()
		{
			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.TextuelleSymbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMMapbasedTextuelleSymbolanalyseSizeLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Recordbased.TextuelleSymbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedTextuelleSymbolanalyseSizeLegend), AllowedBindings);

			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.Symbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMMapBasedSymbolanalyseSizeLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.Diagrammanalyse), typeof(Easymap.Controls.WindowlessComponents.EMMapbasedDiagrammanalyseSizeLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Recordbased.Symbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedSymbolanalyseSizeLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Recordbased.Diagrammanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedDiagrammanalyseSizeLegend), AllowedBindings);

			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.EinfacheLinienfaerbung), typeof(Easymap.Controls.WindowlessComponents.EMEinfacheLinienfaerbungSizeLegend), AllowedBindings);

			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.MultiFlaechenfarbung), typeof(Easymap.Controls.WindowlessComponents.EMMultiFlaechenfarbungSizeLegend), AllowedBindings);

			AddAllowedBinding(typeof(Graphanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedGraphanalyseSizeLegend), AllowedBindings);
		}

		internal override List<AllowedLegentToAnalysisBinding> GetSpecificAllowedBindings()
		{
			return AllowedBindings;
		}

		/// <summary>
		/// Post-processes the base result; a null result (cancel or error) is passed through
		/// unchanged.
		/// </summary>
		public override object Create(WindowlessComponentFactory factory)
		{
			object lget= base.Create(factory);
			LegendKlassifizierung lg = lget as LegendKlassifizierung;
			// Null when Analyse does not provide a classified implementation, which skips the
			// adjustment.
			IKlassifizierteAnalyseImplementation ___obj = (Analyse as IKlassifizierteAnalyseImplementationProvider)?.AnalysisImplementation;
			if (lg != null && ___obj != null)
			{

				Klassifizierung k = ___obj.GetKlassifizierungByEditedFeature(EditedFeature.Size2,
																	EditedFeatureMatchMode.EditedFeaturesMatchEvenIfNoFlagsMatch);
				// Sample values are switched on only when the Size2 classification exists and is
				// Klassenlos; otherwise the flag is left as created.
				if (k != null && k.Klassenlos)
				{
					lg.ShowBeispielwerte = true;
				}

			}
			return lget;
		}

		protected override IImage InternalGetIcon(IconProviderArgs args)
		{
			return StaticIcons.GetGroessenlegendeIcon(args);
		}
	}

	/// <summary>
	/// Form legend factory whose table starts with an excluding entry.
	/// </summary>
	public class FormLegendeLegendFactory : LegendFactory<DummyLegendComponent, BaseLegendKlassifizierungUI>
	{
		/// <summary>
		/// Shared by all instances and filled once by the static constructor.
		/// </summary>
		private static List<AllowedLegentToAnalysisBinding> AllowedBindings = new List<AllowedLegentToAnalysisBinding>();
		static FormLegendeLegendFactory()
		{
			// Null legend type: Umkreisanalyse objects are rejected in the selection dialog, and a
			// preset Umkreisanalyse ends in the error message in Create.
			AddAllowedBinding(typeof(Maps.Analysis.Recordbased.Umkreisanalyse), null, AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.TextuelleSymbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMMapbasedTextuelleSymbolanalyseFormLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Recordbased.TextuelleSymbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedTextuelleSymbolanalyseFormLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.Symbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMMapbasedSymbolanalyseFormLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Recordbased.Symbolanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedSymbolanalyseFormLegend), AllowedBindings);
			AddAllowedBinding(typeof(Maps.Analysis.Mapbased.EinfacheLinienfaerbung), typeof(Easymap.Controls.WindowlessComponents.EMEinfacheLinienfaerbungStyleLegend), AllowedBindings);

			AddAllowedBinding(typeof(Graphanalyse), typeof(Easymap.Controls.WindowlessComponents.EMRecordbasedGraphanalyseStyleLegend), AllowedBindings);
		}

		internal override List<AllowedLegentToAnalysisBinding> GetSpecificAllowedBindings()
		{
			return AllowedBindings;
		}

		protected override IImage InternalGetIcon(IconProviderArgs args)
		{
			return StaticIcons.GetFormlegendeIcon(args);
		}
	}

}
