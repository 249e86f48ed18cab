/*
 * Builds a continuous color-gradient legend as one grid cell holding a LabelledVerlauf, fed from a
 * ColorGradientDescription. Rebuild checks the description and either fills that cell through
 * InsertContFarbverlauf or inserts an error entry. InsertContFarbverlauf takes sample values from
 * the manual collection in manual mode, or computes them from the description and copies them back
 * into that collection. Property setters push changes into an existing gradient element, or
 * invalidate or rebuild the children. Hit testing and highlighting go to the element in cell (0,0)
 * when it exists, and XML persistence stores the settings and the manual samples.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;

[DefaultResourceClass(typeof(LegendBuilders_Resources))]
public class ColorGradientBuilder : BaseAnalysisLegendBuilder, IHighlightableRegions, ILegendEntryHitInfo, Internal.ISampleValuesSupport
{
	/// <summary>
	/// In automatic modes InsertContFarbverlauf overwrites this collection with the computed
	/// samples, so it also holds the last automatic values.
	/// </summary>
	SampleValues.SampleValueCollection m_manualSampleValues = new SampleValues.SampleValueCollection();
	LegendSampleValueModes m_legendSampleValueModes = LegendSampleValueModesExtensions.DefaultMode;
	/// <summary>
	/// Scale factors for the gradient box; the setters only accept values from 0.1 to 10.
	/// </summary>
	float m_fVerlaufBoxWidthScale = 1.5f;
	float m_fVerlaufBoxHeightScale = 2f;
	PseudoValueLabellingModes m_pseudoValueLabelling;

	public ColorGradientBuilder()
	{
	}

	public override bool IsSupported(DescriptionType legendDescriptionTypes)
	{
		// Only the color-gradient description type is accepted; every other type reports
		// unsupported.
		return legendDescriptionTypes == ColorGradientDescription.DescriptionType_ColorGradientDescriptionDescription;
	}

	public override LegendDescriptionRequirements GetRebuildRequirements(DescriptionType descriptionType)
	{
		return LegendDescriptionRequirements.DetailedDescription;
	}

	public override void WriteXml(System.Xml.XmlWriter writer)
	{
		LTXmlWriterHelper xmlWriter = new LTXmlWriterHelper(writer);
		xmlWriter.WriteEnumValue<LegendSampleValueModes>("LegendSampleValueMode", LegendSampleValueMode.ToNonAuto());
		xmlWriter.WriteEnumValue<PseudoValueLabellingModes>("PseudoValueLabelling", PseudoValueLabelling);
		xmlWriter.WriteAttributeString("VerlaufBoxWidthScale", VerlaufBoxWidthScale);
		xmlWriter.WriteAttributeString("VerlaufBoxHeightScale", VerlaufBoxHeightScale);
		// The base class data is written before the ManualSampleValues element.
		xmlWriter.WriteBaseClass(base.WriteXml);
		xmlWriter.Write("ManualSampleValues", ManualSampleValues, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
	}

	public override void ReadXml(System.Xml.XmlReader reader)
	{
		LTXmlReaderHelper xmlReader = new LTXmlReaderHelper(reader);

		// Fallback for files without a LegendSampleValueMode attribute: a missing or true
		// UsePseudoKlassVal gives Auto, false gives Manual.
		bool bDefaultCompat = xmlReader.GetAttribute("UsePseudoKlassVal", true);
		LegendSampleValueMode = xmlReader.GetEnumValue("LegendSampleValueMode", bDefaultCompat ? LegendSampleValueModes.Auto : LegendSampleValueModes.Manual);
		var defRectElementAppearance = xmlReader.GetEnumValue("DefRectElementAppearance", RectElementAppearance.Simple);
		PseudoValueLabelling = xmlReader.GetEnumValue<PseudoValueLabellingModes>("PseudoValueLabelling");
		// The current scale is the fallback, so a missing attribute keeps it; stored values
		// outside 0.1–10 throw in the setter.
		VerlaufBoxWidthScale = xmlReader.GetAttribute("VerlaufBoxWidthScale", VerlaufBoxWidthScale);
		VerlaufBoxHeightScale = xmlReader.GetAttribute("VerlaufBoxHeightScale", VerlaufBoxHeightScale);
		
		// The handler must be registered before ReadElements, so the ManualSampleValues child goes
		// to the collection and other elements go to base.ReadXml.
		xmlReader.AddCustomHandler("ManualSampleValues", ManualSampleValues.ReadXml);
		xmlReader.ReadElements(base.ReadXml);
	}

	public override void SortOrderChanged()
	{
		base.SortOrderChanged();
		// The gradient element exists only after a rebuild, so both checks guard against an empty
		// legend.
		if (LabelledVerlauf != null && Legende != null)
		{
			LabelledVerlauf.SortOrder = Legende.SortOrder;
		}
	}

	public override void InitDefaults(ILegendDescription description, InitDefaultsModes mode)
	{
		if (description == null)
			return;

		InitSortOrderDefaults(description, mode);
		
		var editedFeature = description?.GetEditedFeature() ?? 0;
		// Descriptions that report edited values switch the default to automatic min/avg/max
		// samples.
		if ((editedFeature & Classify.EditedFeature.Values) == Classify.EditedFeature.Values)
		{
			LegendSampleValueMode = LegendSampleValueModes.Auto | LegendSampleValueModes.MinAvgMax;
		}

		if (Legende != null)
		{
			Legende.SortOrder = description.GetPreferredSortOrder(Legende.SortOrder);
		}
	}

	protected override ILegendDescription GetTransformedDescription(ILegendDescription originalDescription)
    {
        // Only a ColorGradientDescription passes through unchanged; any other description becomes
        // null.
        if (originalDescription is ColorGradientDescription colorgrad)
			return colorgrad;

		return null;
	}

	[CategoryResAttribute("Inhalt")]
	[LTPropertyResAttribute("Werte", Condition = "Stetig")]
	[TypeConverter(typeof(SampleValueCollectionTypeConverter))]
	[Editor(typeof(SampleValueCollectionEditor), typeof(LTTypeEditor))]
	public SampleValues.SampleValueCollection ManualSampleValues {
		get {
			return m_manualSampleValues;
		}
		set {
			// Compared by reference: assigning the same instance again raises nothing, even if its
			// contents changed.
			if (object.ReferenceEquals(m_manualSampleValues, value))
				return;

			RaisePropertyChanging("ManualSampleValues");
			m_manualSampleValues = value;
			RaisePropertyChanged("ManualSampleValues");

			// With a gradient present a full rebuild is requested; otherwise the children are only
			// marked invalid.
			if (LabelledVerlauf != null)
			{
				RaiseRebuildRequired();
			}
			else
			{
				InvalidateChildElements();
			}
		}
	}

	[CategoryResAttribute("Inhalt")]
	[LTPropertyResAttribute("Beispielwerte", Condition = "Stetig")]
 	[TypeConverter(typeof(LegendSampleValueModesReadOnlyConverter))]
	[RefreshProperties(RefreshProperties.All)]
	[Editor(typeof(LegendSampleValueModesEditor), typeof(LTTypeEditor))]
	[global::System.Runtime.Serialization.DataMember(Name="LegendSampleValueMode")]
	public LegendSampleValueModes LegendSampleValueMode {
		get {
			return m_legendSampleValueModes;
		}
		set {
			if (m_legendSampleValueModes == value)
				return;

			RaisePropertyChanging("LegendSampleValueMode");
			m_legendSampleValueModes = value;
			RaisePropertyChanged("LegendSampleValueMode");
			InvalidateChildElements();
		}
	}

	public bool PseudoValsHaveEffect(ILegendDescription ld)
	{
		// The description argument is ignored; the result depends on the mode alone.
		return LegendSampleValueMode.IsManual();
    }

    [CategoryResAttribute("Inhalt")]
	[LTPropertyResAttribute("PseudoValueLabelling", Condition = "Stetig")]
	[TypeConverter(typeof(PseudoValueLabellingModesConverter))]
 	[RefreshProperties(RefreshProperties.All)]
	[global::System.Runtime.Serialization.DataMember(Name="SampleValueLabellingMode")]
	public PseudoValueLabellingModes PseudoValueLabelling {
		get {
			return m_pseudoValueLabelling;
		}
		set {
			// Unlike the other setters, this one raises no change notifications and only
			// invalidates the children.
			if (PseudoValueLabelling == value)
				return;
			
			m_pseudoValueLabelling = value;
			InvalidateChildElements();
		}
	}

	LabelledVerlauf? LabelledVerlauf {
		get {
			// The gradient is expected in row 0, column 0; the result is null with no legend, an
			// empty cell or other content.
			return Legende?.GetChild(0, 0)?.Content as LabelledVerlauf;
		}
	}

	[CategoryResAttribute("Layout")]
	[TypeConverter(typeof(PercentConverter))]
	[LTPropertyResAttribute("VerlaufBoxWidthScale")]
	[global::System.Runtime.Serialization.DataMember(Name="GradientBoxScaleX")]
	public float VerlaufBoxWidthScale {
		get { return m_fVerlaufBoxWidthScale; }

		set {
			// Equal values return before the range check, so assigning the current value never
			// throws.
			if (object.Equals(VerlaufBoxWidthScale, value))
				return;

			// Bounds are inclusive: 0.05 throws, while 0.1 and 10 are accepted.
			if (value < 0.1f || value > 10f)
				throw new ArgumentOutOfRangeException();

			RaisePropertyChanging("VerlaufBoxWidthScale");
			m_fVerlaufBoxWidthScale = value;
			RaisePropertyChanged("VerlaufBoxWidthScale");

			// An existing element gets the new scale at once, without waiting for a rebuild.
			if (LabelledVerlauf != null)
					LabelledVerlauf.WidthScale = VerlaufBoxWidthScale;
			InvalidateChildElements();

		}
	}

	[CategoryResAttribute("Layout")]
	[TypeConverter(typeof(PercentConverter))]
	[LTPropertyResAttribute("VerlaufBoxHeightScale")]
	[global::System.Runtime.Serialization.DataMember(Name="GradientBoxScaleY")]
	public float VerlaufBoxHeightScale {
		get { return m_fVerlaufBoxHeightScale; }

		set {
			if (object.Equals(VerlaufBoxHeightScale, value))
				return;

			if (value < 0.1f || value > 10f)
				throw new ArgumentOutOfRangeException();

			RaisePropertyChanging("VerlaufBoxHeightScale");
			m_fVerlaufBoxHeightScale = value;
			RaisePropertyChanged("VerlaufBoxHeightScale");
			
			if (LabelledVerlauf != null)
					LabelledVerlauf.HeightScale = VerlaufBoxHeightScale;
			InvalidateChildElements();
		}
	}
	
	public override void Rebuild(ILegendDescription description)
	{
		// Hit info is cleared first, even when there is no legend to fill.
		EntryHitInfoManager.Clear();

		if (Legende == null)
			return;

		if (description == null)
			throw new ArgumentNullException("description");

		var colordescr = description as ColorGradientDescription;

		// The host is optional; when present, the filling is bracketed as one component action.
		var loco = Legende.Control as BriveVik.WindowlessComponents.IInteractiveWindowlessHost;
		loco?.BeginComponentAction("$InsertChildElements: Füllen der Legende");
		
		Legende.BeginInit();
		try
		{
			Legende.EnsureColumnCount(1);
			Legende.EnsureRowCount(1);

			// Both conditions are needed: a ColorGradientDescription and edited values; anything
			// else shows the error entry.
			if (colordescr != null && (description.GetEditedFeature() & Classify.EditedFeature.Values) == Classify.EditedFeature.Values)
			{
				InsertContFarbverlauf(description);
			}
			else
			{
				InsertError();
			}
		}
		finally
		{
			Legende.EndInit();
			loco?.EndComponentAction();
		}

		// InsertContFarbverlauf runs its own BeginInit/EndInit and Rebuild nested inside this one,
		// so both levels mark the children valid.
		SetChildElementsValid();
		Legende.Rebuild();
	}
	
	
	
	protected void InsertContFarbverlauf(ILegendDescription description)
	{
		var colDescr = description as ColorGradientDescription;
		if (colDescr == null)
			return;

		Legende.BeginInit();
		try
		{
			Legende.EnsureColumnCount(1);
			Legende.EnsureRowCount(1);
			Legende.Columns[0].HorizontalAlign = GridCellAlignment.Center;
			
			// Sample values
			bool bCreated;
			IEnumerable<IComparable>? samples = null;
			IEnumerable<string>? texts = null;

			if (LegendSampleValueMode.IsManual())
			{
				samples = ManualSampleValues.GetValues().Cast<IComparable>();
			}
			else
			{
				// Automatic samples are written back, so switching to manual starts from the last
				// computed values.
				samples = colDescr.GetSampleValues(LegendSampleValueMode).Cast<IComparable>();
				ManualSampleValues.SetValues(samples);
				// Labels are only replaced when invalid, so existing labels survive.
				ManualSampleValues.SetDefaultLabels(SampleValues.SampleValueCollection.SetDefaultLabelsModes.ChangeOnlyIfInvalid);
			}
			
			if (PseudoValueLabelling == PseudoValueLabellingModes.UseDescriptions)
				texts = ManualSampleValues.GetLabels();
			
			// GetSubItem returns the existing element or a new one; bCreated is true only for a
			// new one.
			var verlauf = Legende.GetSubItem<LabelledVerlauf>(0, 0, out bCreated);
			verlauf.LegendDescription = colDescr;
			
			// Scales are copied only on creation; later changes reach the element through the
			// scale setters.
			if (bCreated)
			{
				verlauf.WidthScale = VerlaufBoxWidthScale;
				verlauf.HeightScale = VerlaufBoxHeightScale;
			}
			
			// ToList copies the samples into a list.
			verlauf.Samples = samples != null ? System.Linq.Enumerable.ToList<System.IComparable>(samples) : null;
			verlauf.SampleTexts = texts != null ? System.Linq.Enumerable.ToList<string>(texts) : null;
			verlauf.ShowBezeichnung = (PseudoValueLabelling == PseudoValueLabellingModes.UseDescriptions);
			verlauf.Font = Legende.Font;
			// A new brush is created on every fill, from the legend's current text color.
			verlauf.TextBrush = new SolidBrush(Legende.TextColor);
			
			verlauf.SortOrder = Legende.SortOrder;
			if (bCreated)
			{
				// The border is copied only when the element is new; an existing element keeps its
				// current border.
				verlauf.Border = Legende.InnerBorders;
			}
			
			
			Legende.SetChild(0, 0, verlauf);
	 
			// Only the first column is used, so any further columns are hidden.
			for (int i = 1; i < Legende.Columns.Count; i++)
			{
				Legende.Columns[i].Visible = false;
			}
		}
		finally
		{
			Legende.EndInit();
		}

		SetChildElementsValid();
		Legende.Rebuild();
	}

	#region Implementation of HighlightableRegions
	EntryHitInfoManager? _hitInfoMgr;
	/// <summary>
	/// Created on first use; Rebuild clears it before each fill.
	/// </summary>
	EntryHitInfoManager EntryHitInfoManager {
		get {
			if (_hitInfoMgr == null)
			{
				_hitInfoMgr = new EntryHitInfoManager();
			}
			return _hitInfoMgr;
		}
	}

	public LegendBuilderHitInfo? GetHitInfosForPoint(PointF pt)
	{
		// With a gradient element present it answers the hit test; otherwise the manager's entries
		// are used.
		var vl = Legende?.GetChild(0, 0)?.Content as LabelledVerlauf;
		if (vl is not null)
			return ((ILegendEntryHitInfo)vl).GetHitInfosForPoint(pt);
		else
			return EntryHitInfoManager.GetHitInfo(pt);
	}

	IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions()
	{
		// Without a gradient element there is nothing to highlight, so an empty array is returned.
		if (LabelledVerlauf != null)
			return ((IHighlightableRegions)LabelledVerlauf).GetHighlightableRegions();
		else
			return new IHighlightableRegion[] { };
	}
	#endregion
}
