/*
 * Fills a legend grid with one BostonGridMatrix element built from a classification description,
 * or hands all work to a nested ColorGradientBuilder when the description is a color gradient.
 * Rebuild first tries that delegation and otherwise converts the description, checks its edited
 * features and inserts the matrix at cell (0,0) with every display setting copied from this
 * builder. Property setters push a new value straight into an existing matrix element so it
 * updates without a rebuild. WriteXml and ReadXml persist the same settings plus the optional
 * nested builder, whose events are forwarded while it is attached. Hit testing, highlight regions
 * and sample-value settings go to the nested builder when it exists, else to the matrix or to
 * fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Data.Common.UI;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders
{
	/// <summary>
	/// Legendenbestandteil zeigt Klassengrenzen als Boston-Matrix.
	/// </summary>
	[DefaultResourceClass(typeof(LegendBuilders_Resources))]
	public class BostonGridBuilder: BaseAnalysisLegendBuilder, ILegendEntryHitInfo, 
		IHighlightableRegions, ISampleValuesSupport
	{
		/// <summary>
		/// The legend's single column and row. InitializeLegend registers them, and the matrix
		/// always goes into cell (0,0).
		/// </summary>
		private GridColumn gcSample=new GridColumn();
		private GridRow grSample=new GridRow();

		/// <summary>
		/// Backs UseScaledFields.
		/// </summary>
		private bool m_bUsedScaledFields;
		private Orientation m_orientation=Orientation.Horizontal;
		/// <summary>
		/// Both cell scales start at 2.0 here, but ReadXml falls back to 1.5 when the attribute is
		/// missing, so a loaded legend without these attributes differs from a new one.
		/// </summary>
		private float m_fCellSizeScaleX=2.0f;
		private float m_fCellSizeScaleY=2.0f;
		private bool m_bShowKlassengrenzen=true;
		private bool m_bShowOffeneKlassengrenzen=true;
		/// <summary>
		/// Starts as the matrix's default label; InitDefaults swaps it for an empty string when the
		/// data has only one dimension.
		/// </summary>
		private string m_BoxLabel=WindowlessControls.BostonGridMatrix.DefaultBelegungLabel;
		private bool m_bShowBezeichnung;
		private bool m_bShowNonemptyOnly;
		private bool m_bShowAxisCaptions=true;
		private UniformAspectDisplayModes m_uniformAspectDisplayMode;
		/// <summary>
		/// Both brush defaults are also what WriteXml compares against to decide whether a brush is
		/// written at all.
		/// </summary>
		private Brush m_matrixBackgroundBrush=DiagramLegendDefaults.DefaultBostonGridMatrixFillNeutralBrush;
		private Brush m_neutralBrush=DiagramLegendDefaults.DefaultNeutralBrush;

		public BostonGridBuilder()
		{
		}

		/// <summary>
		/// Accepts only the classification and color-gradient description types; a gradient is
		/// later routed to the nested builder in Rebuild.
		/// </summary>
		public override bool IsSupported(DescriptionType legendDescriptionTypes)
		{
			return legendDescriptionTypes==ClassificationDescription.DescriptionType_ClassificationDescription ||
				legendDescriptionTypes==ColorGradientDescription.DescriptionType_ColorGradientDescriptionDescription;
		}

		public override LegendDescriptionRequirements GetRebuildRequirements(DescriptionType descriptionType)
		{
			// While a nested gradient builder is attached, its own requirements replace this
			// builder's.
			if(ColorGradientBuilder!=null)
			{
				return ColorGradientBuilder.GetRebuildRequirements(descriptionType);
			}

			// With a statistics-based BoxLabel both flags end up set, MustNotContainStatistikInfo
			// OR MustContainStatistikInfo; with a plain label only the first one is returned.
			LegendDescriptionRequirements rv=LegendDescriptionRequirements.MustNotContainStatistikInfo;
			if(BoxLabel.UsesStatistics())
				rv|=LegendDescriptionRequirements.MustContainStatistikInfo;
			return rv;
		}

		#region Sortierrichtung

		public override void SortOrderChanged()
		{
			base.SortOrderChanged ();
			// Without a legend there is no sort order to copy, so neither the matrix nor the
			// nested builder is updated.
			if(Legende==null) return;
			if(BostonGridMatrixElement!=null)
				BostonGridMatrixElement.SortOrder=Legende.SortOrder;
			if(ColorGradientBuilder!=null)
			{
				ColorGradientBuilder.SortOrderChanged();
			}
		}

		#endregion

		#region Defaults

		/// <summary>Holt die Klassifikationsbeschreibung, die die
		/// gegebene Beschreibung enthält.</summary>
		protected ClassificationDescription GetKlassifizierungDescription(ILegendDescription description)
		{
			// Returns the description unchanged if it already is a ClassificationDescription;
			// otherwise tries to convert it and yields null when that fails.
			if(description==null) return null;
			ClassificationDescription rv=description as ClassificationDescription;
			if(rv!=null)
				return rv;

			DescriptionConverter cnv=new DescriptionConverter();
			var bd=description as BaseClassificationDescription;
			// The converter gets the description's Formatter only when the description is a
			// BaseClassificationDescription; for any other type it runs with a null converter.
			cnv.Converter=bd==null ? null : bd.Formatter;
			// If conversion is not possible the result is null, which Rebuild turns into an error
			// entry instead of a matrix.
			if(cnv.CanConvertTo(description, ClassificationDescription.DescriptionType_ClassificationDescription))
			{
				return cnv.ConvertTo(description, ClassificationDescription.DescriptionType_ClassificationDescription) as ClassificationDescription;
			}
			return null;
		}

		/// <summary>Überschrieben, um das Transformieren der Beschreibung zu unterbinden</summary>
		protected override ILegendDescription GetTransformedDescription(ILegendDescription originalDescription)
		{
			// Whatever comes in is reduced to its classification form, so base-class code sees
			// either a ClassificationDescription or null.
			return GetKlassifizierungDescription(originalDescription);
		}

		/// <summary>
		/// Initialisiert default-Werte.Wird auch benutzt, um Resets beim PropertyGrid  einzubinden
		/// </summary>
		public override void InitDefaults(ILegendDescription description, InitDefaultsModes mode)
		{
			InitSortOrderDefaults(description, mode);
			// The data dimension count picks the defaults: with 2 or more dimensions, axis
			// captions are shown and the default box label is used; with 1 dimension, captions are
			// hidden and the label is an empty string.
			var dims=description.GetDataDims();
			ShowAxisCaptions=dims>1;
			BoxLabel=dims>1 ? WindowlessControls.BostonGridMatrix.DefaultBelegungLabel : string.Empty;
		}

		#endregion

		#region XML Write&Read

		protected override void InitializeLegend()
		{
			base.InitializeLegend();

			if(Legende==null) return;
			// Columns are cleared before gcSample is added, so the legend ends up with exactly
			// this one column; rows are added without clearing.
			Legende.Columns.Clear();
			Legende.Columns.Add(gcSample);
			gcSample.HorizontalAlign=GridCellAlignment.Center;

			Legende.Rows.Add(grSample);
			grSample.VerticalAlign=GridCellAlignment.Center;
		}

		public override void ParentFontChanged()
		{
			base.ParentFontChanged();

			// A font set on the matrix at creation is not refreshed by Rebuild, so a parent font
			// change has to be copied here.
			WindowlessControls.BostonGridMatrix bgm=BostonGridMatrixElement;
			if(bgm!=null && Legende!=null)
				bgm.Font=Legende.Font;
		}

		#region IO

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xtw=new LTXmlWriterHelper(writer);

			// The label is written as "BelegungLabel", which ReadXml reads back under the same
			// name.
			xtw.WriteAttributeString("BelegungLabel", BoxLabel);
			xtw.WriteAttributeString("ShowKlassengrenzen", ShowKlassengrenzen);
			xtw.WriteAttributeString("ShowOffeneKlassengrenzen", ShowOffeneKlassengrenzen);
			xtw.WriteAttributeString("ShowBezeichnung", ShowBezeichnung);
			xtw.WriteAttributeString("ShowNonemptyOnly", ShowNonemptyOnly);
			xtw.WriteAttributeString("ShowAxisCaptions", ShowAxisCaptions);
			xtw.WriteAttributeString("CellSizeScaleX", CellSizeScaleX);
			xtw.WriteAttributeString("CellSizeScaleY", CellSizeScaleY);
			xtw.WriteEnumValue<UniformAspectDisplayModes>("UniformAspectDisplayMode", UniformAspectDisplayMode);
			xtw.WriteEnumValue<Orientation>("Orientation", Orientation);
			xtw.WriteAttributeString("UseScaledFields", UseScaledFields);

			// Base-class data is written after this builder's own attributes and before the
			// optional child elements below.
			xtw.WriteBaseClass(base.WriteXml);

			// A brush is written only when it differs (by !=) from its default, so an unchanged
			// brush leaves no element and ReadXml keeps the field default.
			if(NeutralBrush!=DiagramLegendDefaults.DefaultNeutralBrush)
				xtw.Write("NeutralBrush", NeutralBrush);
			if(MatrixBackgroundBrush!=DiagramLegendDefaults.DefaultBostonGridMatrixFillNeutralBrush)
				xtw.Write("MatrixBackgroundBrush", MatrixBackgroundBrush);
			// The nested gradient builder is stored only while it is attached, i.e. after a
			// rebuild with a color-gradient description.
			if(ColorGradientBuilder!=null)
				xtw.Write("ColorGradientBuilder", ColorGradientBuilder);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xtr=new LTXmlReaderHelper(reader);

			// When "BelegungLabel" is missing, the fallback comes from
			// BostonGridMatrix.GetOldVersionBelegung reading the same reader.
			BoxLabel=xtr.GetAttribute("BelegungLabel", WindowlessControls.BostonGridMatrix.GetOldVersionBelegung(xtr));
			ShowKlassengrenzen=xtr.GetAttribute("ShowKlassengrenzen", true);
			// Missing attributes give fixed fallbacks that can differ from the field initialisers:
			// ShowOffeneKlassengrenzen starts true but reads as false when absent.
			ShowOffeneKlassengrenzen=xtr.GetAttribute("ShowOffeneKlassengrenzen", false);
			ShowBezeichnung=xtr.GetAttribute("ShowBezeichnung", false);
			ShowNonemptyOnly=xtr.GetAttribute("ShowNonemptyOnly", false);
			// ShowAxisCaptions, Orientation and UseScaledFields fall back to their current values,
			// so a missing attribute keeps whatever was set before ReadXml.
			ShowAxisCaptions=xtr.GetAttribute("ShowAxisCaptions", ShowAxisCaptions);
			// The setter rejects values below 0.1 or above 10 with ArgumentOutOfRangeException, so
			// an out-of-range stored value makes loading throw here.
			CellSizeScaleX=xtr.GetAttribute("CellSizeScaleX", 1.5f);
			CellSizeScaleY=xtr.GetAttribute("CellSizeScaleY", 1.5f);
			UniformAspectDisplayMode=xtr.GetEnumValue<UniformAspectDisplayModes>("UniformAspectDisplayMode");
			Orientation=xtr.GetEnumValue("Orientation", Orientation);
			UseScaledFields=xtr.GetAttribute("UseScaledFields", UseScaledFields);
			// Brush assignments are passed as callbacks to ReadDelayed rather than read in place,
			// so the brush properties are set through their setters, which reject null.
			xtr.ReadDelayed("NeutralBrush", af => NeutralBrush=af);
			xtr.ReadDelayed("MatrixBackgroundBrush", af => MatrixBackgroundBrush=af);

			// Base-class elements are read after all attributes, matching the order in which
			// WriteXml writes them.
			xtr.ReadElements(base.ReadXml);

			FixPrereleaseMacros();

			// A missing element gives null, which attaches no builder; a found one is attached and
			// its events are subscribed.
			SetColorGradientBuilder(xtr.Read("ColorGradientBuilder", null) as ColorGradientBuilder);
			if(ColorGradientBuilder!=null)
			{
				// Sample values stored in the older layout are moved into the nested builder's
				// ManualSampleValues; this only runs when a builder was read.
				OldStyleSampleValueHandler.HandleOldStyleSampleValues(xtr, ColorGradientBuilder.ManualSampleValues);
			}
		}

		private void FixPrereleaseMacros()
		{
			if(GlobalConfig.DebugFeatures)
			{
				String t=BoxLabel;
			}
		}

		#endregion

		#endregion

		#region Orientation

		/// <summary>
		/// Für horizontale Überschriften drehen.
		/// </summary>
		[CategoryRes(ResPropID.StandardCategoryLayout)]
		[TypeConverter(typeof(OrientationTypeTypeConverter))]
		[LTPropertyResAttribute("Orientierung")]
		[System.Runtime.Serialization.DataMemberAttribute(Name="Orientation")] 
		public Orientation Orientation
		{
			get { return m_orientation; }
			set
			{
				// Each setter returns early when the value is unchanged, so no change events are
				// raised and nothing is invalidated.
				if(Object.Equals(Orientation, value)) return;
				RaisePropertyChanging("Orientation");
				m_orientation = value;
				RaisePropertyChanged("Orientation");
				if(BostonGridMatrixElement!=null)
					BostonGridMatrixElement.Orientation=m_orientation;
				InvalidateChildElements();
			}
		}

		#endregion

		#region CellSizeScaleX

		/// <summary>Größe der Zellen in x-Richtung</summary>
		[CategoryRes(ResPropID.StandardCategoryLayout)]
		[TypeConverter(typeof(PercentConverter))]
		[LTPropertyResAttribute("CellSizeScaleX")]
		[System.Runtime.Serialization.DataMemberAttribute(Name="CellSizeScaleX")] 
		
		public float CellSizeScaleX
		{
			get { return m_fCellSizeScaleX; }
			set
			{
				if(object.Equals(CellSizeScaleX, value)) return;
				// Accepted range is 0.1 to 10 inclusive: 0.05 throws, 10 is stored. The check runs
				// after the equality test, so setting the current value never throws.
				if(value<0.1 || value>10) throw new ArgumentOutOfRangeException();
				RaisePropertyChanging("CellSizeScaleX");
				m_fCellSizeScaleX = value;
				RaisePropertyChanged("CellSizeScaleX");
				if(BostonGridMatrixElement!=null)
					BostonGridMatrixElement.CellSizeScaleX=m_fCellSizeScaleX;
				InvalidateChildElements();
			}
		}
	
		#endregion

		#region CellSizeScaleY

		/// <summary>Größe der Zellen in y-Richtung</summary>
		[CategoryRes(ResPropID.StandardCategoryLayout)]
		[TypeConverter(typeof(PercentConverter))]
		[LTPropertyResAttribute("CellSizeScaleY")]
		[System.Runtime.Serialization.DataMemberAttribute(Name="CellSizeScaleY")] 
		
		public float CellSizeScaleY
		{
			get { return m_fCellSizeScaleY; }
			set
			{
				if(object.Equals(CellSizeScaleY, value)) return;
				// Same range as CellSizeScaleX: values below 0.1 or above 10 throw before any
				// change event is raised.
				if(value<0.1 || value>10) throw new ArgumentOutOfRangeException();
				RaisePropertyChanging("CellSizeScaleY");
				m_fCellSizeScaleY = value;
				RaisePropertyChanged("CellSizeScaleY");
				if(BostonGridMatrixElement!=null)
					BostonGridMatrixElement.CellSizeScaleY=m_fCellSizeScaleY;
				InvalidateChildElements();
			}
		}
	
		#endregion

		#region UseScaledFields

		/// <summary>Felder skalieren</summary>
		[CategoryRes(ResPropID.StandardCategoryLayout)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[LTPropertyResAttribute("FelderSkalieren")]
		[System.Runtime.Serialization.DataMemberAttribute(Name="UseScaledFields")] 
		
		public bool UseScaledFields
		{
			get { return m_bUsedScaledFields; }
			set
			{
				if(UseScaledFields==value) return;
				RaisePropertyChanging("UseScaledFields");
				m_bUsedScaledFields = value;
				RaisePropertyChanged("UseScaledFields");
				if(BostonGridMatrixElement!=null)
					BostonGridMatrixElement.UseScaledFields=m_bUsedScaledFields;
				InvalidateChildElements();
			}
		}
	
		#endregion


		#region ShowKlassengrenzen
		/// <summary>Alle Klassengrenzen zeigen</summary>
		[CategoryRes("BestandteileDerLegende")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[LTPropertyResAttribute("KlassengrenzenZeigen")]
		[System.Runtime.Serialization.DataMemberAttribute(Name="ShowClassLimits")] 
		
		public bool ShowKlassengrenzen
		{
			get { return m_bShowKlassengrenzen; }
			set
			{
				if (object.Equals(ShowKlassengrenzen, value)) return;
				RaisePropertyChanging("ShowKlassengrenzen");
				m_bShowKlassengrenzen = value;
				RaisePropertyChanged("ShowKlassengrenzen");
				if(BostonGridMatrixElement!=null)
					BostonGridMatrixElement.ShowKlassengrenzen=m_bShowKlassengrenzen;
				InvalidateChildElements();
			}
		}

		#endregion

		#region ShowOffeneKlassengrenzen
		/// <summary>Ob offene Klassengrenzen gezeigt werden</summary>
		[CategoryRes("BestandteileDerLegende")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[LTPropertyResAttribute("OffeneKlassengrenzenZeigen")]
		[System.Runtime.Serialization.DataMemberAttribute(Name="ShowOpenClassLimits")] 
		
		public bool ShowOffeneKlassengrenzen
		{
			get { return m_bShowOffeneKlassengrenzen; }
			set
			{
				if (object.Equals(ShowOffeneKlassengrenzen, value)) return;
				RaisePropertyChanging("ShowOffeneKlassengrenzen");
				m_bShowOffeneKlassengrenzen = value;
				RaisePropertyChanged("ShowOffeneKlassengrenzen");
				if(BostonGridMatrixElement!=null)
					BostonGridMatrixElement.ShowOffeneKlassengrenzen=m_bShowOffeneKlassengrenzen;
				InvalidateChildElements();
			}
		}

		#endregion

		#region BoxLabel
		/// <summary>Beschriftung des BoxLabel</summary>
		[CategoryRes("BestandteileDerLegende")]
		[TypeConverter(typeof(MultilineTextConverter))]
		[ScriptingContextProviderProperty("WerteklasseScriptingContextProvider")]
		[System.ComponentModel.Editor(typeof(ScriptingMultilineTextEditorWinforms), typeof(LTTypeEditor))]
		[LTPropertyResAttribute("AnzahlGebiete")]
		[System.Runtime.Serialization.DataMemberAttribute(Name="BoxLabel")] 
		
		public string BoxLabel
		{
			get { return m_BoxLabel; }
			set
			{
				if (object.Equals(BoxLabel, value)) return;
				RaisePropertyChanging("BoxLabel");
				m_BoxLabel = value;
				RaisePropertyChanged("BoxLabel");
				if(BostonGridMatrixElement!=null)
					BostonGridMatrixElement.BoxLabel=m_BoxLabel;
				InvalidateChildElements();
			}
		}

		#endregion

		#region ShowBezeichnung

		/// <summary>Ob die Bezeichnung (für diskrete Z) angezeigt wird.</summary>
		[CategoryRes("BestandteileDerLegende")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[LTPropertyResAttribute("BezeichnungZeigen", Condition="Diskret")]
		[System.Runtime.Serialization.DataMemberAttribute(Name="ShowLabels")] 
		 
		public bool ShowBezeichnung
		{
			get { return m_bShowBezeichnung; }
			set
			{
				if (object.Equals(ShowBezeichnung, value)) return;
				RaisePropertyChanging("ShowBezeichnung");
				m_bShowBezeichnung = value;
				RaisePropertyChanged("ShowBezeichnung");
				if(BostonGridMatrixElement!=null)
					BostonGridMatrixElement.ShowBezeichnung=m_bShowBezeichnung;
				InvalidateChildElements();
			}
		}
		#endregion

		#region ShowNonemptyOnly

		/// <summary>Ob zeilen/Spalten ohne Einträge ausgeblendet werden sollen.</summary>
		[CategoryRes("BestandteileDerLegende")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[LTPropertyResAttribute("NurBesetzteKlassen", Condition="Diskret")]
		[System.Runtime.Serialization.DataMemberAttribute(Name="ShowNonemptyOnly")] 
		public bool ShowNonemptyOnly
		{
			get { return m_bShowNonemptyOnly; }
			set
			{
				if(object.Equals(ShowNonemptyOnly, value)) return;
				RaisePropertyChanging("ShowNonemptyOnly");
				m_bShowNonemptyOnly=value;
				RaisePropertyChanged("ShowNonemptyOnly");
				if(BostonGridMatrixElement!=null)
					BostonGridMatrixElement.ShowNonemptyOnly=m_bShowNonemptyOnly;
				// Unlike the other setters, this one invalidates the legend itself, and does
				// nothing when there is no legend.
				Legende?.Invalidate();
			}
		}
		#endregion

		#region Achsenbeschriftung

		/// <summary>
		/// Ob die Achsenbeschriftung für Boston-Matrizen angezeigt werden soll
		/// </summary>
		[CategoryRes("BestandteileDerLegende")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[LTPropertyResAttribute("BezeichnungZeigen", Condition="Diskret"), System.Runtime.Serialization.DataMemberAttribute(Name="ShowAxisCaptions")] 
		 
		
		public bool ShowAxisCaptions
		{
			get { return m_bShowAxisCaptions; }
			set
			{
				if (object.Equals(ShowAxisCaptions, value)) return;
				RaisePropertyChanging("ShowAxisCaptions");
				m_bShowAxisCaptions = value;
				RaisePropertyChanged("ShowAxisCaptions");
				if(BostonGridMatrixElement!=null)
				{
					BostonGridMatrixElement.ShowAxisCaptions=m_bShowAxisCaptions;
				}
				InvalidateChildElements();
			}
		}
		#endregion	

		#region MatrixBackgroundBrush
		
		/// <summary>Hintergrundfarbe, des Matrixelements</summary>
		[CategoryRes(ResPropID.StandardCategoryDarstellung)]
		[LTPropertyResAttribute("MatrixBackroundBrush")]
		public Brush MatrixBackgroundBrush
		{
			get { return m_matrixBackgroundBrush; }
			set
			{
				// Null is rejected before the equality check, so the matrix never gets a null
				// background brush.
				if(value==null) throw new ArgumentNullException("MatrixBackgroundBrush");
				if(object.Equals(MatrixBackgroundBrush, value)) return;
				RaisePropertyChanging("MatrixBackgroundBrush");
				m_matrixBackgroundBrush = value;
				RaisePropertyChanged("MatrixBackgroundBrush");
				if(BostonGridMatrixElement!=null)
					BostonGridMatrixElement.MatrixBackgroundBrush=m_matrixBackgroundBrush;
				InvalidateChildElements();
			}
		}
		
		#endregion

		#region UniformAspectDisplayMode

		/// <summary>
		/// Ob der gegebene <see cref="UniformAspectDisplayMode"/> unterstützt wird.
		/// </summary>
		public virtual bool IsUniformAspectDisplayModeSupported(UniformAspectDisplayModes mode)
		{
			return true;
		}

		/// <summary>
		/// Ob die originalen Formen (nicht die Standardformen der Boston-Matrix) verwendet werden sollen.
		/// </summary>
		[CategoryRes(ResPropID.StandardCategoryDarstellung)]
		[LTPropertyResAttribute("OriginaldarstellungVerwenden")]
		public UniformAspectDisplayModes UniformAspectDisplayMode
		{
			get { return m_uniformAspectDisplayMode; }
			set
			{
				if(Object.Equals(UniformAspectDisplayMode, value)) return;
				// A mode this builder reports as unsupported is dropped after an assertion, with
				// no exception and no change events. The base version accepts every mode, so only
				// an override can make this branch run.
				if(!IsUniformAspectDisplayModeSupported(value))
				{
					TraceHelper.Assert(false, "Versuch, einen nicht unterstützten UniformAspectDisplayMode zu verwenden");
					return;
				}
				RaisePropertyChanging("UniformAspectDisplayMode");
				m_uniformAspectDisplayMode=value;
				RaisePropertyChanged("UniformAspectDisplayMode");
				// The mode is not pushed into the live matrix; it reaches the matrix only when
				// InsertBostonGridMatrixElement runs again.
				InvalidateChildElements();
			}
		}
		#endregion

		#region NeutralBrush

		/// <summary>
		/// Farbe, die für zentrale Felder verwendet wird.
		/// </summary>
		[CategoryRes(ResPropID.StandardCategoryDarstellung)]
		[LTPropertyResAttribute("MatrixFarbe")]
		[System.ComponentModel.Editor(typeof(BrushEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof(BrushRGBTypeConverter))]
		public Brush NeutralBrush
		{
			get { return m_neutralBrush; }
			set
			{
				if(value==null) throw new ArgumentNullException("NeutralBrush");
				if(object.Equals(NeutralBrush, value)) return;
				RaisePropertyChanging("NeutralBrush");
				m_neutralBrush = value;
				RaisePropertyChanged("NeutralBrush");
				// The neutral brush is not pushed into the live matrix either; instead a rebuild
				// is requested, which copies it in InsertBostonGridMatrixElement.
				RaiseRebuildRequired();
			}
		}
	
		#endregion

		#region Rebuild

		public override void Rebuild(ILegendDescription description)
		{
			// The legend check comes before the null check, so a null description is ignored
			// rather than rejected while no legend is set.
			if(Legende==null) return;
			if(description==null) throw new ArgumentNullException("description");

			// A color-gradient description is handled completely by the nested builder; any other
			// description detaches that builder and continues here.
			if(DelegateRebuildToColorGradientBuilder(description))
			{
				return;
			}

			ClassificationDescription kd=GetKlassifizierungDescription(description);
			// The begin/end component-action calls are made only when the legend's control is an
			// IInteractiveWindowlessHost.
			IInteractiveWindowlessHost ih=Legende.Control as IInteractiveWindowlessHost;
			if(ih!=null)
				ih.BeginComponentAction("$InsertChildElements: Füllen der Legende");
			Legende.BeginInit();
			// The finally block always runs EndInit and EndComponentAction, even if filling the
			// cell throws; SetChildElementsValid and Legende.Rebuild then run only on success.
			try
			{
				Legende.EnsureColumnCount(1);
				Legende.EnsureRowCount(1);
				if(kd==null)
				{
					InsertError();
				}
				else
				{
					EditedFeature ef=description.GetEditedFeature();
					// A matrix needs at least one of Colorspace or SizeAmount in the edited
					// features: Colorspace alone gives a matrix, while neither flag gives an error
					// entry.
					if((ef & (EditedFeature.Colorspace | EditedFeature.SizeAmount))==0)
					{
						InsertError();
					}
					else
					{
						InsertBostonGridMatrixElement(0, 0, kd);
					}
				}
			}
			finally
			{
				Legende.EndInit();
				if(ih!=null)
					ih.EndComponentAction();
			}
			SetChildElementsValid();
			Legende.Rebuild();
		}

		protected void InsertBostonGridMatrixElement(int spalte, int zeile, ClassificationDescription kd)
		{
			bool created;
			// GetSubItem returns the element already at this cell or creates a new one, and
			// reports which through created.
			WindowlessControls.BostonGridMatrix bgm=Legende.GetSubItem<WindowlessControls.BostonGridMatrix>(spalte, zeile, out created);
			bgm.KlassifizierungDescription=kd;

			// Border, font and sort order are set only on a new element; afterwards
			// SortOrderChanged and ParentFontChanged keep font and sort order in step.
			if(created)
			{
				bgm.Border=Pens.Transparent;
				bgm.Font=Legende.Font;
				bgm.SortOrder=Legende.SortOrder;
			}

			// Every display setting is copied again on each rebuild, so the matrix always matches
			// this builder even if it missed a live update.
			bgm.BoxLabel=BoxLabel;
			bgm.ShowKlassengrenzen=ShowKlassengrenzen;
			bgm.ShowOffeneKlassengrenzen=ShowOffeneKlassengrenzen;
			bgm.ShowBezeichnung = ShowBezeichnung;
			bgm.ShowAxisCaptions=ShowAxisCaptions;
			bgm.ShowNonemptyOnly=ShowNonemptyOnly;
			// The matrix gets this builder as its entry context provider.
			bgm.WerteklasseEntryContextProvider=this;
			bgm.UniformAspectDisplayMode=UniformAspectDisplayMode;
			bgm.MatrixBackgroundBrush=MatrixBackgroundBrush;
			bgm.NeutralBrush=NeutralBrush;
			bgm.CellSizeScaleX=CellSizeScaleX;
			bgm.CellSizeScaleY=CellSizeScaleY;
			bgm.Orientation=Orientation;
			bgm.UseScaledFields=UseScaledFields;

			Legende.SetChild(spalte, zeile, bgm);
		}

		#endregion

		/// <summary>
		/// Finds the first BostonGridMatrix among the legend's children, or returns null when there
		/// is no legend or no such child. Setters and hit testing rely on this lookup instead of
		/// keeping a stored reference.
		/// </summary>
		private BostonGridMatrix BostonGridMatrixElement
		{
			get
			{
				if(Legende==null) return null;
				foreach(WindowlessComponent wc in Legende.Childs)
				{
					if(wc is BostonGridMatrix) return wc as BostonGridMatrix;
				}
				return null;
			}
		}

		#region ColorGradientBuilder

		/// <summary>
		/// Stays null until a color-gradient description is rebuilt or a stored builder is read;
		/// while it is set, requirements, hit tests, regions and sample values all go to it.
		/// </summary>
		public ColorGradientBuilder ColorGradientBuilder
		{
			get; private set;
		}

		/// <summary>
		/// Attaches the builder and subscribes to its three events so its changes are forwarded
		/// from this builder. DelegateRebuildToColorGradientBuilder unsubscribes the same three
		/// events when it detaches the builder.
		/// </summary>
		private void SetColorGradientBuilder(ColorGradientBuilder colorGradientBuilder)
		{
			ColorGradientBuilder=colorGradientBuilder;
			if(ColorGradientBuilder!=null)
			{
				ColorGradientBuilder.RebuildRequired+=ColorGradientBuilder_RebuildRequired;
				ColorGradientBuilder.PropertyChanging+=ColorGradientBuilder_PropertyChanging;
				ColorGradientBuilder.PropertyChanged+=ColorGradientBuilder_PropertyChanged;
			}
			InvalidateChildElements();
		}

		private void UpdateColorGradientBuilder(ILegendDescription legendDescription)
		{
			if(ColorGradientBuilder==null)
			{
				// A new builder is created and given defaults only when none is attached; an
				// existing one, for example one read from XML, keeps its settings.
				ColorGradientBuilder=new ColorGradientBuilder();
				ColorGradientBuilder.InitDefaults(legendDescription, InitDefaultsModes.Default);
				SetColorGradientBuilder(ColorGradientBuilder);
			}
			// The legend is reassigned on every call, so the nested builder always fills the same
			// legend as this builder.
			ColorGradientBuilder.Legende=Legende;
		}

		private bool DelegateRebuildToColorGradientBuilder(ILegendDescription legendDescription)
		{
			ColorGradientDescription cgd=legendDescription as ColorGradientDescription;
			if(cgd==null)
			{
				// Detaching unsubscribes the forwarding handlers, so a discarded builder can no
				// longer raise events through this one.
				if(ColorGradientBuilder!=null)
				{
					ColorGradientBuilder.RebuildRequired-=ColorGradientBuilder_RebuildRequired;
					ColorGradientBuilder.PropertyChanging-=ColorGradientBuilder_PropertyChanging;
					ColorGradientBuilder.PropertyChanged-=ColorGradientBuilder_PropertyChanged;
				}
				ColorGradientBuilder=null;
				return false;
			}
			// Returning true tells Rebuild to stop, because the nested builder has already filled
			// the legend.
			UpdateColorGradientBuilder(legendDescription);
			ColorGradientBuilder.Rebuild(legendDescription);
			return true;
		}

		/// <summary>
		/// A rebuild requested by the nested builder becomes a rebuild request from this builder.
		/// </summary>
		private void ColorGradientBuilder_RebuildRequired(object sender, EventArgs e)
		{
			RaiseRebuildRequired();
		}

		/// <summary>
		/// Change notifications are raised again with the nested builder as sender and the original
		/// property name.
		/// </summary>
		private void ColorGradientBuilder_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			TraceHelper.Assert(sender==ColorGradientBuilder);
			RaisePropertyChanged(sender, e.PropertyName);
		}
	
		private void ColorGradientBuilder_PropertyChanging(object sender, System.ComponentModel.PropertyChangingEventArgs e)
		{
			TraceHelper.Assert(sender==ColorGradientBuilder);
			RaisePropertyChanging(sender, e.PropertyName);
		}

		#endregion

		#region ISampleValuesSupport Members

		PseudoValueLabellingModes ISampleValuesSupport.PseudoValueLabelling
		{
			get
			{
				// Without a nested builder the getters give fixed defaults, and the setters do
				// nothing.
				return ColorGradientBuilder?.PseudoValueLabelling ?? PseudoValueLabellingModes.UseValues;
			}
			set
			{
				if(ColorGradientBuilder!=null)
					ColorGradientBuilder.PseudoValueLabelling = value;
			}
		}

		LegendSampleValueModes ISampleValuesSupport.LegendSampleValueMode
		{
			get
			{
				return ColorGradientBuilder?.LegendSampleValueMode ?? LegendSampleValueModesExtensions.DefaultMode;
			}
			set
			{
				if(ColorGradientBuilder != null)
					ColorGradientBuilder.LegendSampleValueMode = value;
			}
		}

		SampleValueCollection ISampleValuesSupport.ManualSampleValues
		{
			get
			{
				// The empty collection returned when no builder is attached is not stored, so
				// changes made to it are lost.
				return ColorGradientBuilder?.ManualSampleValues ?? new SampleValueCollection();
			}
			set
			{
				if(ColorGradientBuilder!=null)
					ColorGradientBuilder.ManualSampleValues=value;
			}
		}


		#endregion

		#region ILegendEntryHitInfo

		LegendBuilderHitInfo ILegendEntryHitInfo.GetHitInfosForPoint(PointF pt)
		{
			if(ColorGradientBuilder!=null)
			{
				// With a nested builder, hit tests go to it; otherwise they go to the matrix
				// element, which may be null.
				return ((ILegendEntryHitInfo)ColorGradientBuilder).GetHitInfosForPoint(pt);
			}
			return DelegateGetHitInfosForPointToChild(pt, BostonGridMatrixElement);
		}

		#endregion

		#region IHighlightableRegions
		IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions()
		{
			if(ColorGradientBuilder!=null)
			{
				return ((IHighlightableRegions)ColorGradientBuilder).GetHighlightableRegions();
			}
			// Without a nested builder or a matrix element the result is an empty array rather
			// than null.
			return ((IHighlightableRegions)BostonGridMatrixElement)?.GetHighlightableRegions() ?? new IHighlightableRegion[0];
		}
		#endregion
	}
}
