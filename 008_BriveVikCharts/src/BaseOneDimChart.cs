/*
 * Provides the shared base for charts that draw one vector of nullable values split into chart
 * parts, each part carrying a brush and a label. A chart's size comes from a pseudo value that the
 * subclass derives from the data. That value is passed through the value scaling operation and
 * then mapped by the sizing model against the reference value and reference size. PaintChart can
 * draw an offset shadow pass before the subclass's own drawing, and PaintLegend reuses the same
 * drawing with sample values and a fitting transform. Setters raise PropertyChanging, then
 * PropertyChanged and Changed, while ReadXml and WriteXml persist the settings under matching
 * names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Serialization;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.FormatSettings;
using BriveVik.Data.FormatSettings.TypeConverter;
using BriveVik.Charts.EditorHelper;
using BriveVik.Charts.Internal;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Classify;
using MathEx=System.MathEx;
using System.ComponentModel.Design;
using IObjectReference = System.Runtime.Serialization.IObjectReference;
using System.Runtime.Serialization;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Charts
{
	/// <summary>
	/// Basisklasse für Diagramme, die auf eindimensionalen Daten basieren
	/// </summary>
	[DefaultResourceClass(typeof(Charts))]
	public abstract class BaseOneDimChart : IMultiChart, IXmlSerializable, IMultiChartExtendedPaint, IPseudoKlassifizierungProvider, ISupportInitialize, IExternalResourceDependent, INotifyPropertyChanged, INotifyPropertyChanging, IUseShadingPropertyChangeEvent
	{
		/// <summary>
		/// The property bag starts empty here and is replaced wholesale by ReadXml, which passes
		/// the current bag as the fallback value.
		/// </summary>
		public BaseOneDimChart()
		{
			ExtendedProperties = new PropertyBag();
		}

		public static int SupportedDimensions
		{
			get { return int.MaxValue; }
		}

		/// <summary>
		/// Namen der Diagrammart.
		/// </summary>
		public static string Caption
		{
			get { return BriveVik.Charts.Charts.Name_LtSimplePieEditor; }
		}

		/// <summary>
		/// Tritt auf, wenn sich Diagrammeigenschaften geändert haben.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Raised from RaisePropertyChangedEvent, so listeners of Changed hear about every property
		/// change that goes through that helper, without learning which property it was.
		/// </summary>
		protected void RaiseChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Definiert die Diagramm-Elemente
		/// </summary>
		public ChartPartCollection ChartParts
		{
			get { return m_chartParts; }
			// Assigning an equal collection returns early with no events; otherwise the
			// OnChartPartsChanged hook runs between the Changing and Changed notifications, so
			// overrides see the new collection before listeners are told.
			set
			{
				if (Equals(m_chartParts, value))
				{
					return;
				}
				RaisePropertyChangingEvent("ChartParts");
				m_chartParts = value;
				OnChartPartsChanged();
				RaisePropertyChangedEvent("ChartParts");
			}
		}

		/// <summary>
		/// Empty hook for subclasses that must react to a replaced part collection; it is not
		/// called when parts are added to or removed from the existing collection.
		/// </summary>
		protected virtual void OnChartPartsChanged()
		{	
		}

		public int PartCount
		{
			get { return m_chartParts.Count; }
		}

		protected virtual bool ShowChartPartSortMode
		{
			get { return true; }
		}

		/// <summary>
		/// The Condition names the ShowChartPartSortMode property, which subclasses can override to
		/// hide this setting in the property grid.
		/// </summary>
		[CategoryResAttribute("Darstellung", 4)]
		[LTPropertyResAttribute("Sortierung", Condition = "ShowChartPartSortMode", Order = 10)]
		[TypeConverter(typeof (ChartPartSortModesTypeConverter))]
		public ChartPartSortModes ChartPartSortMode
		{
			get { return m_sortMode; }
			set
			{
				if (Equals(m_sortMode, value))
				{
					return;
				}
				RaisePropertyChangingEvent("ChartPartSortMode");
				m_sortMode = value;
				RaisePropertyChangedEvent("ChartPartSortMode");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Always calls RaiseChanged after the PropertyChanged subscribers, so a single property
		/// change produces two notifications in that order.
		/// </summary>
		protected void RaisePropertyChangedEvent(string name)
		{
			PropertyChangedEventArgs ae = new PropertyChangedEventArgs(name);
			if (PropertyChanged != null)
			{
				PropertyChanged(this, ae);
			}
			RaiseChanged();
		}

		public event PropertyChangingEventHandler PropertyChanging;

		/// <summary>
		/// A chart holds nothing to release. Its listeners stay: an editor is handed the live chart
		/// of an analysis and lets go of its own handlers only.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Unlike the Changed helper, this raises no general Changed event, so only
		/// PropertyChanging subscribers see the pending change.
		/// </summary>
		protected void RaisePropertyChangingEvent(string name)
		{
			PropertyChangingEventArgs ae = new PropertyChangingEventArgs(name);
			if (PropertyChanging != null)
			{
				PropertyChanging(this, ae);
			}
		}


		/// <overloads>
		/// Definiert die Größe der Diagramme. Die Größe wird berechnet,
		/// indem der Datleswert mit dem Referenzwert verglichen wird.
		/// </overloads>
		/// <param name="dValue">Referenzwert</param>
		/// <param name="dSize">Diagrammgröße, die dem Referenzwert entspricht.</param>
		public void DefineReferenceSize(double dValue, double dSize)
		{
			// Both arguments must be strictly positive or an ArgumentOutOfRangeException is
			// thrown. The fields are then written directly, so unlike the ReferenceValue and
			// ReferenceSize setters no Changing or Changed events fire.
			if (dValue <= 0)
			{
				throw new ArgumentOutOfRangeException("dValue", "dValue muss größer 0 sein.");
			}
			if (dSize <= 0)
			{
				throw new ArgumentOutOfRangeException("dSize", "dSize muss größer 0 sein.");
			}
			m_dRefValue = dValue;
			m_dRefSize = dSize;
		}


		/// <summary>
		/// Referenzwert
		/// </summary>
		public double ReferenceValue
		{
			get { return m_dRefValue; }
			// The equality test runs before validation, so reassigning the current value never
			// throws. New values must be positive and finite, and the check throws before any
			// event is raised.
			set
			{
				if (m_dRefValue == value)
				{
					return;
				}
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value", "dValue muss größer 0 sein.");
				}
				if (!MathEx.IsFinite(value))
				{
					throw new ArgumentOutOfRangeException("value", "dValue: Ungültiger Wert " + value);
				}
				RaisePropertyChangingEvent("ReferenceValue");
				m_dRefValue = value;
				RaisePropertyChangedEvent("ReferenceValue");
			}
		}

		/// <summary>
		/// Diagrammgröße, die dem Referenzwert entspricht.
		/// </summary>
		public double ReferenceSize
		{
			get { return m_dRefSize; }
			// Same rules as ReferenceValue: a positive finite value is required, and equal values
			// return without events.
			set
			{
				if (m_dRefSize == value)
				{
					return;
				}
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value", "dValue muss größer 0 sein.");
				}
				if (!MathEx.IsFinite(value))
				{
					throw new ArgumentOutOfRangeException("value", "dValue: Ungültiger Wert " + value);
				}
				RaisePropertyChangingEvent("ReferenceSize");
				m_dRefSize = value;
				RaisePropertyChangedEvent("ReferenceSize");
			}
		}

		private ChartPartSortModes m_sortMode;

		/// <summary>
		/// Gibt die Größe an, die von keinem Datenwert überschritten werden darf/bzw. die in keinem Wert unterschritten werden darf.
		/// </summary>
		public double InvariantMaxSize
		{
			get { return m_invariantMaxSize; }
			// Values of zero or below are ignored silently rather than rejected, and no property
			// events are raised for this property.
			set
			{
				if (value <= 0)
				{
					return;
				}
				m_invariantMaxSize = value;
			}
		}

		/// <summary>
		/// Starts at zero, which makes InformDataChanged a no-op until a positive maximum is
		/// assigned, for example by ReadXml's default of 5.
		/// </summary>
		private double m_invariantMaxSize;

		/// <summary>
		/// Only DoNothing is tested in this class; any other mode lets InformDataChanged rescale
		/// the chart.
		/// </summary>
		public DataChangeSizingModes DataChangeSizingMode
		{
			get { return m_dataChangeSizingMode; }
			set
			{
				if (m_dataChangeSizingMode == value)
				{
					return;
				}
				RaisePropertyChangingEvent("DataChangeSizingMode");
				m_dataChangeSizingMode = value;
				RaisePropertyChangedEvent("DataChangeSizingMode");
			}
		}

		private DataChangeSizingModes m_dataChangeSizingMode;

		/// <summary>
		/// Returns without work when the mode is DoNothing or no positive invariant maximum is set.
		/// Otherwise the surrogate recomputes its sums over the given columns of the table, and its
		/// MaxSize is then set to InvariantMaxSize converted to float.
		/// </summary>
		public void InformDataChanged(IDataSource table, string[] dataColumnNames)
		{
			if (DataChangeSizingMode == DataChangeSizingModes.DoNothing)
			{
				return;
			}

			if (InvariantMaxSize <= 0)
			{
				return;
			}
			double maxValue = InvariantMaxSize;
			// The surrogate is created from this chart and is disposed at the end of the using
			// block, after both steps have run.
			using (SizingPropertiesSurrogate surrogate = new SizingPropertiesSurrogate(this))
			{
				surrogate.RecalcSums(table, dataColumnNames);
				surrogate.MaxSize = (float) maxValue;
			}
		}


		/// <summary>
		/// Gibt den Schwellwert an.
		/// Wird der Schwellwert unterschrittetn, so wird die gesamte Figur nicht gezeichnet.
		/// Die Bedeutung ist abhängig von <see cref="ThresholdMode"/>
		/// </summary>
		public double Threshold
		{
			get { return m_threshold; }
			set
			{
				if (m_threshold == value)
				{
					return;
				}
				RaisePropertyChangingEvent("Threshold");
				m_threshold = value;
				RaisePropertyChangedEvent("Threshold");
			}
		}

		/// <summary>
		/// Defaults to ThresholdSize; ScaleSizes multiplies Threshold only in that mode.
		/// </summary>
		public ThresholdMode ThresholdMode
		{
			get { return m_thresholdMode; }
			set
			{
				if (m_thresholdMode == value)
				{
					return;
				}
				RaisePropertyChangingEvent("ThresholdMode");
				m_thresholdMode = value;
				RaisePropertyChangedEvent("ThresholdMode");
			}
		}


		/// <summary>
		/// Read-only here; subclasses set the protected field below to choose how negative values
		/// are treated by both DoNegativeValueHandling overloads.
		/// </summary>
		public virtual NegativeValueHandling NegativeValueHandlingMode
		{
			get { return m_negativeValueHandling; }
		}

		protected NegativeValueHandling m_negativeValueHandling = NegativeValueHandling.Leave;

		private ThresholdMode m_thresholdMode = ThresholdMode.ThresholdSize;
		
		protected double? DoNegativeValueHandling(double? d)
		{
			return NegativeValueHandlingHelper.DoNegativeValueHandling(d, m_negativeValueHandling);
		}

		/// <summary>
		/// Builds a new array of the same length, so the caller's array is left unchanged. The
		/// input must not be null, because its Length is read without a check.
		/// </summary>
		protected double?[] DoNegativeValueHandling(double?[] data)
		{
			double?[] data2 = new double?[data.Length];

			for (int i = 0; i < data.Length; i++)
			{
				data2[i] = DoNegativeValueHandling(data[i]);
			}
			return data2;
		}

		/// <summary>
		/// In LastValueIsSizeValue mode the last entry carries the size value rather than a part
		/// value, so it is dropped. For example, {4, 6, 10} becomes {4, 6}. A null array is passed
		/// through unchanged.
		/// </summary>
		protected double?[] GetDataForChartParts(double?[] data)
		{
			//evtl. letzte Datenwert abschneiden
			if (data != null && this.ChartSizeDataInputMode == ChartSizeDataInputModes.LastValueIsSizeValue)
			{
				return data.Take(data.Length - 1).ToArray();
			}
			else
			{
				return data;
			}
		}

		protected ChartPartCollection m_chartParts = new ChartPartCollection();
		private double m_threshold;


		public PropertyBag ExtendedProperties { get; private set; }

		#region Statische Methoden

		/// <summary>
		/// Shorthand for GetSumme with NegativeValueHandling.Leave.
		/// </summary>
		public static double GetSumme(double?[] daten)
		{
			return GetSumme(daten, NegativeValueHandling.Leave);
		}

		/// <summary>
		/// Adds up only the entries that have a value, after each one goes through the given
		/// negative-value handling. A null array gives 0, and so does an array whose entries are
		/// all null.
		/// </summary>
		public static double GetSumme(double?[] daten, NegativeValueHandling nvh)
		{
			double dSumme = 0;
			if (daten == null)
			{
				return 0;
			}
			for (int i = 0; i < daten.Length; i++)
			{
				if (daten[i].HasValue)
				{
					dSumme += NegativeValueHandlingHelper.DoNegativeValueHandling(daten[i].Value, nvh).Value;
				}
			}
			return dSumme;
		}


		/// <summary>
		/// Shorthand for GetIntervalWidth with NegativeValueHandling.Leave.
		/// </summary>
		public static float GetIntervalWidth(double?[] daten)
		{
			return GetIntervalWidth(daten, NegativeValueHandling.Leave);
		}

		/// <summary>
		/// Minimum and maximum both start at zero, so the interval always spans zero. For values
		/// that the handling passes through unchanged, {3, -2, null} gives 3 + |-2| = 5, while {2,
		/// 5} gives 5 because the minimum stays 0. A null array returns 0.
		/// </summary>
		public static float GetIntervalWidth(double?[] daten, NegativeValueHandling nvh)
		{
			double dMin = 0;
			double dMax = 0;
			if (daten == null)
			{
				return 0;
			}
			for (int i = 0; i < daten.Length; i++)
			{
				if (daten[i].HasValue)
				{
					double d = daten[i].Value;
					d = NegativeValueHandlingHelper.DoNegativeValueHandling(d, nvh).Value;
					dMax = Math.Max(dMax, d);
					dMin = Math.Min(dMin, d);
				}
			}
			return (float) (dMax + Math.Abs(dMin));
		}

		/// <summary>
		/// True for a null array, for an empty array, or when every entry lacks a value.
		/// </summary>
		public static bool CheckAllNull(double?[] werte)
		{
			return (werte == null || Array.TrueForAll(werte, d => !d.HasValue));
		}

		#endregion

		/// <summary>
		/// Subclasses override this to report whether their size is based on a sum or on a min/max
		/// interval; the base reports Sum.
		/// </summary>
		public virtual CalcSizeMode ChartCalcSizeMode
		{
			get { return CalcSizeMode.Sum; }
		}


		public enum CalcSizeMode
		{
			Sum,

			MinMaxInterval
		}


		/// <summary>
		/// Raised by the setters of SizingModel, ChartSizeDataInputMode and ValueScalingOp, between
		/// their Changing and Changed notifications.
		/// </summary>
		internal event EventHandler SizeRelevantValueCalcChanged;

		protected void RaiseSizeRelevantValueChanged()
		{
			if (SizeRelevantValueCalcChanged!=null)
				SizeRelevantValueCalcChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// One slot per chart part, plus one trailing slot for the size value in
		/// LastValueIsSizeValue mode. For example, 3 parts give a length of 4.
		/// </summary>
		public int DataVectorLength
		{
			get
			{
				int nLen = ChartParts.Count;
				if (this.ChartSizeDataInputMode == ChartSizeDataInputModes.LastValueIsSizeValue)
					nLen++;
				return nLen;
			}
		}

		/// <summary>
		/// The size pipeline: the subclass derives a pseudo value from the data, ScaleValue
		/// transforms it, and CalcSizeRaw maps the result through the current sizing model and
		/// reference pair.
		/// </summary>
		public float GetChartSize(double?[] daten)
		{
			double d = this.GetPseudoValueForSizeCalculation(daten);

			d = ScaleValue(d);
			return CalcSizeRaw(d);
		}

		/// <overloads>
		/// Ermittelt die Größe eines Diagramms mit einem bestimmten Wert.
		/// Darauf basierend werden die anderen Größen berechnet.
		/// </overloads>
		/// <summary>
		/// Ermittelt die Größe eines Diagramms mit einem bestimmten Wert.
		/// Darauf basierend werden die anderen Größen berechnet.
		/// </summary>
		protected float CalcSizeRaw(double d)
		{
			// Uses the instance's sizing model and reference fields; GetValue performs the inverse
			// mapping.
			float dSize = CalcSizeRaw(d, this.SizingModel, m_dRefValue, m_dRefSize);
			return dSize;
		}


		/// <summary>
		/// Ermittelt die Größe eines Diagramms mit einem bestimmten Wert.
		/// Darauf basierend werden die anderen Groessen berechnet.
		/// </summary>
		public static float CalcSizeRaw(double d, ChartSizingModel sizingModel, double refValue, double refSize)
		{
			// A reference value of zero yields size 0 rather than a division by zero. Sizing
			// models not listed in the switch also leave the size at 0.
			if (refValue== 0)
			{
				return 0;
			}
			// Worked example with refValue 100, refSize 2 and d 400, giving a ratio of 4.
			// VolumeProportional gives 2·4^(1/3) ≈ 3.17, AreaProportional 2·2 = 4,
			// WidthProportional 8, and Unproportional always returns refSize, here 2.
			double value = d / refValue;

			float fSize = 0;
			switch (sizingModel)
			{
				case ChartSizingModel.VolumeProportional:
					fSize = (float) (refSize * Math.Pow(value, 1.0f / 3));
					break;
				case ChartSizingModel.AreaProportional:
					fSize = (float) (refSize * Math.Sqrt(value));
					break;
				case ChartSizingModel.WidthProportional:
					fSize = (float) (refSize * value);
					break;
				case ChartSizingModel.Unproportional:
					fSize = (float) (refSize);
					break;
			}
			return fSize;
		}

		/// <summary>
		/// Ermittelt den Wert, der zu einer bestimmten Größenangabe gehört
		/// </summary>
		public float GetValue(double size)
		{
			if (size == 0)
			{
				return 0;
			}
			// Inverts CalcSizeRaw. With refSize 2, refValue 100 and a size of 4, the ratio is 2,
			// so VolumeProportional gives 100·8 = 800, AreaProportional 400 and WidthProportional
			// 200. Unproportional returns the constant 1, and a size of 0 returns 0 before any
			// division.
			double valueAdjustedSize = size / m_dRefSize;

			float f = 0;
			switch (this.SizingModel)
			{
				case ChartSizingModel.VolumeProportional:
					f = (float) (m_dRefValue * Math.Pow(valueAdjustedSize, 3));
					break;
				case ChartSizingModel.AreaProportional:
					f = (float) (m_dRefValue * Math.Pow(valueAdjustedSize, 2));
					break;
				case ChartSizingModel.WidthProportional:
					f = (float) (m_dRefValue * valueAdjustedSize);
					break;
				case ChartSizingModel.Unproportional:
					f = 1;
					break;
			}
			return f;
		}

		protected ChartSizingModel m_sizingModel;

		public ChartSizingModel SizingModel
		{
			get { return m_sizingModel; }
			set
			{
				if (m_sizingModel == value)
				{
					return;
				}
				RaisePropertyChangingEvent("SizingModel");
				m_sizingModel = value;
				// Notifies size-dependent consumers through the internal event before the regular
				// PropertyChanged and Changed notifications.
				RaiseSizeRelevantValueChanged();
				RaisePropertyChangedEvent("SizingModel");
			}
		}

		public virtual bool AllowUserChangeSizingModel()
		{
			return false;
		}

		protected ChartSizeDataInputModes m_chartSizeDataInputMode;

		/// <summary>
		/// Controls whether the data vector has a trailing size value; DataVectorLength,
		/// GetDataForChartParts and PaintLegend all read this mode.
		/// </summary>
		public ChartSizeDataInputModes ChartSizeDataInputMode
		{
			get { return m_chartSizeDataInputMode; }
			set
			{
				if (m_chartSizeDataInputMode == value)
				{
					return;
				}
				RaisePropertyChangingEvent("ChartSizeDataInputMode");
				m_chartSizeDataInputMode = value;
				RaiseSizeRelevantValueChanged();
				RaisePropertyChangedEvent("ChartSizeDataInputMode");
			}
		}

		public virtual bool AllowUserSizeValueCalculation()
		{
			return false;
		}

		protected ValueScalingOps m_valueScalingOp;

		/// <summary>
		/// The setter raises the size-relevant event because ScaleValue, and therefore
		/// GetChartSize, depends on this operation.
		/// </summary>
		public ValueScalingOps ValueScalingOp
		{
			get { return this.m_valueScalingOp; }
			set
			{
				if (this.m_valueScalingOp == value)
				{
					return;
				}
				RaisePropertyChangingEvent("ValueScalingOp");
				this.m_valueScalingOp = value;
				RaiseSizeRelevantValueChanged();
				RaisePropertyChangedEvent("ValueScalingOp");
			}
		}

		public virtual bool AllowUserChangeValueScalingOp()
		{
			return false;
		}

		/// <summary>
		/// Delegates to the scaling operation's ScaleValue method, applied between the pseudo value
		/// and the sizing model.
		/// </summary>
		public double ScaleValue(double d)
		{
			return this.m_valueScalingOp.ScaleValue(d);
		}

		/// <summary>
		/// Calibrates the reference pair so that the given data draws at the given size. If the
		/// pseudo value is 0, the pair is reset to 1/1 instead. ReferenceSize is assigned before
		/// ReferenceValue, so a negative or non-finite pseudo value throws from the second setter
		/// after the size has already changed.
		/// </summary>
		public void SetSizeForSpecificValues(double size, double?[] daten)
		{
			double dValue = GetPseudoValueForSizeCalculation(daten);
			if (dValue == 0)
			{
				ReferenceSize = 1;
				ReferenceValue = 1;
				return;
			}		
			ReferenceSize = size;
			ReferenceValue = dValue;
		}


		/// <summary>
		/// Subclasses reduce a data vector to the single number that drives sizing, such as a sum
		/// or an interval.
		/// </summary>
		protected abstract double GetPseudoValueForSizeCalculation(double?[] daten);

		#region Zeichenmethoden

		/// <summary>
		/// A shared default that is never handed out directly; each instance clones it below.
		/// </summary>
		private static Pen s_defBorderPen = new Pen(Color.Black, 0);

		/// <summary>
		/// Cloned per instance because BorderPenColor, PtBorderPenWidth and ScaleSizes modify the
		/// pen object in place.
		/// </summary>
		protected Pen m_borderPen = (Pen) s_defBorderPen.Clone();

		protected Brush m_textBrush = new SolidBrush(s_defBorderPen.Color);

		/// <summary>
		/// C# runs static field initializers before this body, so s_textformat already exists when
		/// its alignments are set here.
		/// </summary>
		static BaseOneDimChart()
		{
			s_transparentPen = PredefinedPens.Transparent;
			s_textformat.Alignment = StringAlignment.Center;
			s_textformat.LineAlignment = StringAlignment.Center;
		}

		public Pen BorderPen
		{
			get { return m_borderPen; }
			set
			{
				// Compares references, so assigning back the same pen object after changing it
				// returns early without events.
				if (m_borderPen == value)
				{
					return;
				}
				RaisePropertyChangingEvent("BorderPen");
				m_borderPen = value;
				RaisePropertyChangedEvent("BorderPen");
			}
		}


		/// <summary>
		/// Returns a rectangle around a single point that is one border width across, used where a
		/// chart has zero size but must still occupy visible bounds.
		/// </summary>
		protected RectangleF Get0SizeRect(IGraphics g, PointF fpt)
		{
			float minLineWidth = 1;
			if (m_borderPen != null && m_borderPen.Width > 0)
			{
				minLineWidth = m_borderPen.Width;
			}
			if (g != null)
			{
				// The border width, or 1 when there is no positive-width pen, is converted through
				// the inverted transform so that the result is in world units.
				minLineWidth = g.Transform.Inverted().TransformSize(minLineWidth);
			}
			else
			{
				// Without graphics there is no transform to convert through, so a tiny fixed width
				// is used instead.
				minLineWidth = 3e-45f;
			}

			// Starts from an empty rectangle, inserts the point, and then inflates it by half the
			// width on each side.
			RectangleF rtF = RectangleF.EmptyGstv;
			rtF.Insert(fpt);
			rtF.Inflate(minLineWidth/2, minLineWidth/2);
			return rtF;
		}

		protected virtual bool AllowEditBorderPenColor
		{
			get { return  true; }
		}

		[CategoryResAttribute("Rand", 1)]
		[LTPropertyResAttribute("Randfarbe", Condition = "AllowEditBorderPenColor")]
		[Editor(typeof (ColorDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof (ColorRGBTypeConverter))]
		public virtual Color BorderPenColor
		{
			get { return m_borderPen.Color; }
			set
			{
				if (value == BorderPenColor)
				{
					return;
				}
				RaisePropertyChangingEvent("BorderPenColor");
				// The pen is changed in place, so the BorderPen setter sees the same reference and
				// raises nothing. Only BorderPenColor events announce the change.
				Pen p = BorderPen;
				p.Color = value;
				BorderPen = p;
				RaisePropertyChangedEvent("BorderPenColor");
			}
		}

		[CategoryResAttribute("Rand", 1)]
		[LTPropertyResAttribute("Randbreite", Condition = "AllowEditBorderPenColor")]
		[TypeConverter(typeof (SizeFloatConverterPt0AsHaarlinie))]
		[Editor(typeof (LineWidthEditorPt0AsHaarlinie), typeof(LTTypeEditor))]
		public virtual float PtBorderPenWidth
		{
			// Converts coordinate width to points by dividing by the scale. For example, a width
			// of 0.0705 at the default scale of 0.035277776 reads as about 2 pt.
			get { return m_borderPen.Width/m_fPointToCoordScale; }
			set
			{
				if (value == PtBorderPenWidth)
				{
					return;
				}
				RaisePropertyChangingEvent("PtBorderPenWidth");
				Pen p = BorderPen;
				// Converts points back to coordinates, so 2 pt becomes about 0.0706 units, and
				// then writes the value into the existing pen with the same in-place behaviour as
				// BorderPenColor.
				p.Width = value*m_fPointToCoordScale;
				BorderPen = p;
				RaisePropertyChangedEvent("PtBorderPenWidth");
			}
		}

		/// <summary>
		/// Assigning a new scale raises no events and does not rescale stored widths; it changes
		/// only how the Pt-prefixed properties read and write them.
		/// </summary>
		public float PointToCoordScale
		{
			get { return m_fPointToCoordScale; }
			set { m_fPointToCoordScale = value; }
		}

		[CategoryResAttribute("Schatten", 0)]
		[LTPropertyResAttribute("Schattenfarbe")]
		[Editor(typeof (ColorDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof (ColorRGBTypeConverter))]
		public Color ColorShadow
		{
			get { return m_colorSchadow; }
			set
			{
				if (m_colorSchadow == value)
				{
					return;
				}
				RaisePropertyChangingEvent("ColorShadow");
				m_colorSchadow = value;
				// A new solid shadow brush is built on every color change; GetRealBrush hands this
				// brush out during the shadow pass.
				m_brushShadow = new SolidBrush(m_colorSchadow);
				RaisePropertyChangedEvent("ColorShadow");
			}
		}

		public float SizeShadow
		{
			get { return m_fSizeShadow; }
			set
			{
				if (this.SizeShadow == value)
				{
					return;
				}
				RaisePropertyChangingEvent("SizeShadow");
				m_fSizeShadow = value;
				RaisePropertyChangedEvent("SizeShadow");
			}
		}

		[CategoryResAttribute("Schatten", 0)]
		[LTPropertyResAttribute("Schattenabstand")]
		[TypeConverter(typeof (SizeFloatConverterPt))]
		[Editor(typeof (LineWidthEditorPt), typeof(LTTypeEditor))]
		public float PtSizeShadow
		{
			get { return m_fSizeShadow/m_fPointToCoordScale; }
			set
			{
				if (PtSizeShadow == value)
				{
					return;
				}
				RaisePropertyChangingEvent("PtSizeShadow");
				// Routes through SizeShadow, so SizeShadow's events fire nested inside this
				// property's Changing and Changed pair.
				SizeShadow = value*m_fPointToCoordScale;
				RaisePropertyChangedEvent("PtSizeShadow");
			}
		}

		public Font Font
		{
			get { return m_font; }
			set
			{
				// The early return for an equal font applies only when a font is already set;
				// replacing a null font always proceeds.
				if (this.m_font != null && this.m_font.Equals(value))
				{
					return;
				}
				// Asserts that stored fonts use Pixel or World units, matching the World-unit
				// default and the conversion done by PtFont.
				TraceHelper.Assert(value == null || (value.Unit == GraphicsUnit.Pixel || value.Unit == GraphicsUnit.World),
				                   false);

				RaisePropertyChangingEvent("Font");
				this.m_font = value;
				RaisePropertyChangedEvent("Font");
			}
		}

		[CategoryResAttribute("Datenbeschriftung", 2)]
		[LTPropertyResAttribute("Schriftfarbe", Order = 31, Condition = "ShowLabellingProperties")]
		[Editor(typeof (ColorDropDownEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof (ColorRGBTypeConverter))]
		public virtual Color TextColor
		{
			// Derives a representative color from the text brush, which may be a non-solid brush
			// after ReadXml.
			get { return CommonBrush.GetRepresentativeColor(this.m_textBrush); }
			set
			{
				if (value == TextColor)
				{
					return;
				}
				RaisePropertyChangingEvent("TextColor");
				// Always replaces the brush with a solid one, so a non-solid brush loaded from XML
				// is lost once a color is set here.
				m_textBrush = new SolidBrush(value);
				RaisePropertyChangedEvent("TextColor");
			}
		}

		[CategoryResAttribute("Datenbeschriftung", 2)]
		[LTPropertyResAttribute("Schriftart", Order = 32, Condition = "ShowLabellingProperties")]
		[Editor(typeof (FontEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof (FontTypeConverter))]
		public Font PtFont
		{
			get
			{
				// Presents the stored World-unit font in points by scaling with the inverse of
				// PointToCoordScale; Font must not be null here.
				Font f = this.Font.Scale(1/this.PointToCoordScale, GraphicsUnit.Point);
				return f;
			}
			set
			{
				// Converts the point font to World units and compares it with the stored font,
				// then assigns through Font, so "Font" events are raised both here and inside the
				// Font setter.
				Font f = value.Scale(this.PointToCoordScale, GraphicsUnit.World);
				if (this.m_font!=null && this.m_font.Equals(f))
					{
						return;
					}
				RaisePropertyChangingEvent("Font");
				this.Font = f;
				RaisePropertyChangedEvent("Font");
			}
		}


		protected bool ShowFormatSetting
		{
			// ShowLabellingProperties always returns 1, so this reduces to whether the Value flag
			// is set in LabellingMode.
			get { return this.ShowLabellingProperties!= 0 && 0!=(this.LabellingMode & ChartLabellingMode.Value); }
		}

		[CategoryResAttribute("Datenbeschriftung", 2)]
		[LTPropertyResAttribute("Formatierung", Order = 33, Condition = "ShowFormatSetting")]
		[Editor(typeof (FormatSettingTypeEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof (FormatSettingsDetailReadOnlyConverter))]
		public IFormatSetting FormatSetting
		{
			// Hands out the result of CloneTyped rather than the stored instance; the setter,
			// ReadXml and WriteXml work with the stored field.
			get { return m_formatSetting.CloneTyped(); }
			set
			{
				if (Equals(m_formatSetting, value))
					{
						return;
					}
				RaisePropertyChangingEvent("FormatSetting");
				m_formatSetting = value;
				RaisePropertyChangedEvent("FormatSetting");
			}
		}


		/// <summary>
		/// Starts from the provider's default double format. Only when that is a
		/// FliesskommazahllFormatSetting are the number type and decimal places adjusted; any other
		/// setting is returned unchanged.
		/// </summary>
		private static IFormatSetting CreateDefaultFormatSettingPercentual(int dezimalstellen)
		{
			IFormatSetting fs = FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof (double));
			FliesskommazahllFormatSetting d = fs as FliesskommazahllFormatSetting;
			if (d != null)
			{
				d.NumberType = NumberType.Prozent;

				d.Dezimalstellen = dezimalstellen;
			}
			return fs;
		}

		protected bool ShowFormatSettingPercentual
		{
			get { return this.ShowLabellingProperties != 0 && 0 != (this.LabellingMode & ChartLabellingMode.Percent); }
		}


		/// <summary>
		/// Format-Definition für Prozentzahlen
		/// </summary>
		[CategoryResAttribute("Datenbeschriftung", 2)]
		[LTPropertyResAttribute("FormatierungProzentangabe", Order = 34, Condition = "ShowFormatSettingPercentual")]
		[Editor(typeof (FormatSettingTypeEditor), typeof(LTTypeEditor))]
		[TypeConverter(typeof (FormatSettingsDetailReadOnlyConverter))]
		public IFormatSetting FormatSettingPercentual
		{
			get { return m_FormatSettingPercentual.CloneTyped(); }
			set
			{
				if (Equals(m_FormatSettingPercentual, value))
					{
						return;
					}
				RaisePropertyChangingEvent("FormatSettingPercentual");
				m_FormatSettingPercentual = value;
				RaisePropertyChangedEvent("FormatSettingPercentual");
			}
		}

		/// <summary>
		/// A constant 1, so every Condition that uses it is enabled.
		/// </summary>
		protected int ShowLabellingProperties
		{
			get { return 1; }
		}

		[CategoryResAttribute("Datenbeschriftung", 2)]
		[LTPropertyResAttribute("Inhalt", Order = 30)]
		[TypeConverter(typeof (ChartLabellingModeTypeConverter))]
		[Editor(typeof (ChartLabellingModeEditor), typeof(LTTypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		public ChartLabellingMode LabellingMode
		{
			get { return m_labellingMode; }
			set
			{
				if (m_labellingMode == value)
				{
					return;
				}
				RaisePropertyChangingEvent("LabellingMode");
				m_labellingMode = value;
				RaisePropertyChangedEvent("LabellingMode");
			}
		}


		private float m_fSizeShadow;

		protected double m_dRefValue = 1;
		protected double m_dRefSize = 0.5;

		private ChartLabellingMode m_labellingMode;

		private float m_fPointToCoordScale = 0.035277776f;

		/// <summary>
		/// Convenience overloads that all end in the delegate-based DrawLabel with centered
		/// alignment and TextPaint.Draw.
		/// </summary>
		protected void DrawLabel(int nChartPart, IGraphics g, PointF ptCenter, double?[] data)
		{
			DrawLabel(nChartPart, g, ptCenter, data, null);
		}

		protected void DrawLabel(int nChartPart, IGraphics g, PointF ptCenter, double?[] data, PaintChartDrawArgs args)
		{
			DrawLabel(nChartPart, g, ptCenter, data, StringAlignment.Center, StringAlignment.Center, args);
		}

		/// <summary>
		/// Skips null or whitespace text and puts a line break between pieces, so the label stacks
		/// value, percent and description on separate lines.
		/// </summary>
		private static void AppendText(StringBuilder sb, string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return;
			}
			if (sb.Length > 0)
			{
				sb.AppendLine();
			}
			sb.Append(text);
		}

		/// <summary>
		/// Builds the label from whichever LabellingMode flags are set, in this order: value,
		/// percent, description. The index must be valid for both data and ChartParts.
		/// </summary>
		private string GetLabelContent(int nChartPart, double?[] data)
		{
			StringBuilder sb = new StringBuilder();
			if ((this.LabellingMode & ChartLabellingMode.Value) != 0)
			{
				string sValue = data[nChartPart].HasValue ? ((double)data[nChartPart].Value).ToString(this.FormatSetting.FormatString) : string.Empty ;
				AppendText(sb, sValue);
			}
			if ((this.LabellingMode & ChartLabellingMode.Percent) != 0)
			{
				// The part's raw value is divided by the data's total under UseAbsoluteValues
				// handling. For example, 3 against a total of 4 gives 0.75, which is then
				// formatted with the percent format.
				string sPercent = (!data[nChartPart].HasValue) ? string.Empty : ((double)data[nChartPart].Value/GetSumme(data, NegativeValueHandling.UseAbsoluteValues)).ToString(this.FormatSettingPercentual.FormatString);
				AppendText(sb, sPercent);
			}
			if ((this.LabellingMode & ChartLabellingMode.Description) != 0)
			{
				// The description comes from the chart part, not from the data, so it appears even
				// when the part's value is null.
				string sDescr = this.ChartParts[nChartPart].Label;
				AppendText(sb, sDescr);
			}
			return sb.ToString();
		}

		protected void DrawLabel(int nChartPart, IGraphics g, PointF ptCenter, double?[] data, StringAlignment horizAlign,
		                         StringAlignment verticalAlign, PaintChartDrawArgs args)
		{
			DrawLabel(nChartPart, g, TextPaint.Draw, ptCenter, data, horizAlign, verticalAlign, args);
		}


		/// <summary>
		/// Lets callers swap the actual text drawing routine while keeping label assembly and brush
		/// selection in this class.
		/// </summary>
		protected delegate void DrawLabelCoreDelegate(IGraphics g, string s, Font f, Brush b, PointF ptCenter, StringFormat stringFormat);

		/// <summary>
		/// Draws nothing when Font, graphics or delegate is null, or when the assembled label is
		/// empty or whitespace.
		/// </summary>
		protected void DrawLabel(int nChartPart, IGraphics g, DrawLabelCoreDelegate drawLabelCoreDelegate, PointF ptCenter,
		                         double?[] data, StringAlignment horizAlign, StringAlignment verticalAlign,
		                         PaintChartDrawArgs args)
		{
			if (Font == null || g == null || drawLabelCoreDelegate == null)
			{
				return;
			}
			string sLabel = GetLabelContent(nChartPart, data);
			if (string.IsNullOrWhiteSpace(sLabel))
			{
				return;
			}
			// During a shadow pass, GetRealBrush turns the text into shadow color; without draw
			// arguments the normal text brush is used.
			Brush pr = args == null ? m_textBrush : GetRealBrush(m_textBrush, args);

			// s_textformat is static and shared by every chart, so both alignments are set on
			// every call instead of relying on earlier values.
			s_textformat.Alignment = horizAlign;
			s_textformat.LineAlignment = verticalAlign;
			drawLabelCoreDelegate(g, sLabel, Font, pr, ptCenter, s_textformat);
		}


		private Color m_colorSchadow = Color.Transparent;

		protected Brush m_brushShadow = PredefinedBrushes.Transparent;

		/// <summary>
		/// A World-unit default size, in line with the unit assertion in the Font setter.
		/// </summary>
		private Font m_font = new Font("Arial", 0.1f, GraphicsUnit.World);

		/// <summary>
		/// Both format settings are initialized from the provider; ReadXml may replace them, and
		/// InitMissingFormatSettingPercentual repairs a missing percent format.
		/// </summary>
		private IFormatSetting m_formatSetting = FormatSettingsProvider.Current.GetDefaultFormatSetting(typeof(double));
		private IFormatSetting m_FormatSettingPercentual = CreateDefaultFormatSettingPercentual(0);

		#endregion

		public RectangleF PaintChart(IGraphics g, PointF ptCenter, double?[] data)
		{
			return PaintChart(g, ptCenter, data, PaintChartAspects.PaintAll);
		}

		/// <summary>
		/// Only a request for exactly PaintShadow is checked; combined aspect flags always report
		/// something to draw.
		/// </summary>
		public bool IsSomethingToDraw (PaintChartAspects aspects)
        {
            if (aspects == PaintChartAspects.PaintShadow)
                if (ColorShadow.A==0 || SizeShadow<=0)
                    return false;
            return true;
        }

		/// <summary>
		/// The shadow pass runs first, under a transform shifted by SizeShadow, and the transform
		/// is restored in finally even if drawing throws. The returned bounds come only from the
		/// chart pass, and are empty when the PaintChart flag is missing.
		/// </summary>
		public RectangleF PaintChart (IGraphics g, PointF ptCenter, double?[] data, PaintChartAspects aspects)
		{
		    PaintChartDrawArgs pcda = new PaintChartDrawArgs();

			// While BeginInit calls outnumber EndInit calls, nothing is painted and the bounds are
			// empty.
			if (Initializing)
			{
				return RectangleF.Empty;
			}

			if (g != null)
			{
                if (ColorShadow.A != 0 && SizeShadow > 0)  // falls Schatten vorhanden
                {
                    if ((aspects & PaintChartAspects.PaintShadow ) == PaintChartAspects.PaintShadow)
                    {
                        // A null graphics, as used by PaintLegend for measuring, skips the shadow
                        // pass entirely.
                        IGraphicsStateEx state = GraphicsStateHelper.SaveTransform(g);
                        try
                        {
                            // Schatten zeichnen
                            g.TranslateTransform(SizeShadow, SizeShadow);
                            // In contour mode GetRealBrush returns the shadow brush and GetRealPen
                            // the transparent pen, so the subclass draws a filled shadow. The flag
                            // is cleared again so that the same arguments can be reused for the
                            // real pass.
                            pcda.DrawContourOnly = true;
                            PaintChart(g, ptCenter, data, pcda);
                            pcda.DrawContourOnly = false;
                        }
                        finally
                        {
                            GraphicsStateHelper.RestoreTransform(g, state);
                        }
                    }
                }
			}

			if ((aspects & PaintChartAspects.PaintChart) != PaintChartAspects.PaintChart)
			{
				return RectangleF.Empty;
			}

			return PaintChart(g, ptCenter, data, pcda);
		}

		/// <summary>
		/// Implementations must accept a null graphics and still return bounds, because PaintLegend
		/// measures with one; they should also honour the draw arguments through GetRealBrush and
		/// GetRealPen.
		/// </summary>
		protected abstract RectangleF PaintChart(IGraphics g, PointF ptCenter, double?[] data, PaintChartDrawArgs paintArgs);


		public enum SegmentNameArgs
		{
			Singular,

			Plural
		}

		/// <summary>
		/// Any value other than Plural falls back to the singular name.
		/// </summary>
		public virtual string GetSegmentName(SegmentNameArgs sa)
		{
			switch (sa)
			{
				case SegmentNameArgs.Singular:
					return Charts.Segment;
				case SegmentNameArgs.Plural:
					return Charts.Segmente;
				default:
					return Charts.Segment;
			}
		}


		public abstract RectangleF PaintChartSizeContour(ChartSizeLegendParams cslParmas);


		/// <summary>
		/// IXmlSerializable convention: no schema is provided.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Scalar settings are read first from attributes; SizingModel, ChartSizeDataInputMode and
		/// the other properties assigned here raise their events. Element readers are then
		/// registered and run by ReadElements, and the chart parts are rebuilt last.
		/// </summary>
		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);
			// The absolute value is taken, and 1.0 and 0.5 are used as defaults, matching the
			// field initializers.
			m_dRefValue = Math.Abs(xr.GetAttribute("RefValue", 1.0));
			m_dRefSize = xr.GetAttribute("RefSize", 0.5);
			ChartPartSortMode = xr.GetEnumValue("ChartPartSortMode", ChartPartSortModes.Userdefined);
			SizingModel = xr.GetEnumValue<ChartSizingModel>("ChartSizingModel");
			ChartSizeDataInputMode = xr.GetEnumValue<ChartSizeDataInputModes>("SizeValueCalculation");
			// Written to the field, so no events fire; the current operation serves as the default
			// when the attribute is absent.
			this.m_valueScalingOp = xr.GetEnumValue<ValueScalingOps>("ValueScalingOp", this.ValueScalingOp);
			m_labellingMode = xr.GetEnumValue<ChartLabellingMode>("LabellingMode");
			m_threshold = xr.GetAttribute("Threshold", 0d);
			m_thresholdMode = xr.GetEnumValue<ThresholdMode>("ThresholdMode");
			SizeShadow = xr.GetAttribute("SizeShadow", 0.0f);
			InvariantMaxSize = xr.GetAttribute("InvariantMaxSize", 5f);
			DataChangeSizingMode = xr.GetEnumValue<DataChangeSizingModes>("DataChangeSizingMode");

			int nColorCount = xr.GetAttribute("Count", 0);
			// These callbacks assign the font, pen, shadow color and text brush only when the
			// corresponding elements are read.
			xr.ReadDelayed("Font", (Font af) => Font = af);
			xr.ReadDelayed("BorderPen", (Pen ap) => BorderPen = ap);
			xr.ReadDelayed("ColorShadow", (Color ac) => ColorShadow = ac);
			xr.ReadDelayed("TextBrush", (Brush tb) => m_textBrush = tb);


			// Brushes and labels are collected by index from elements "Brush0".."BrushN-1" and
			// "Labels0".."LabelsN-1", where N comes from the Count attribute.
			List<Brush> brushes = new List<Brush>();
			List<string> labels = new List<string>();
			for (int i = 0; i < nColorCount; i++)
			{
				xr.ReadDelayed("Brush" + i, (Brush br) => brushes.Add(br));
				xr.ReadDelayed("Labels" + i, (StringAttributeElementSerializer serializer) => labels.Add(serializer.String));
			}
			// After this call the collected lists are consumed; the rebuilding loop below indexes
			// them up to Count, so each list needs Count entries.
			xr.ReadElements();
			this.ExtendedProperties = xr.Read("ExtendedProperties", this.ExtendedProperties) as PropertyBag;

			xr.CheckAutoFontReplacement(Font);

			// Data without a text brush falls back to a solid brush in the border pen's color.
			if (m_textBrush == null)
			{
				m_textBrush = new SolidBrush(BorderPen.Color);
			}

			// A missing percent format reads as null here and is then rebuilt by
			// InitMissingFormatSettingPercentual.
			m_formatSetting = (IFormatSetting)xr.Read("FormatSetting", m_formatSetting);
			m_FormatSettingPercentual = (IFormatSetting)xr.Read("FormatSettingPercentual");
			InitMissingFormatSettingPercentual();

			// Existing parts are cleared and refilled in place, so OnChartPartsChanged and the
			// ChartParts events are not raised.
			m_chartParts.Clear();
			for (int i = 0; i < nColorCount; i++)
			{
				Brush br = brushes[i];
				string label = labels[i];
				m_chartParts.Add(new ChartPart(br, label));
			}
		}

		/// <summary>
		/// Builds a percent format only when none exists. If percent labelling is on and the value
		/// format is a floating-point format, its decimal places are copied; otherwise 0 is used.
		/// </summary>
		private void InitMissingFormatSettingPercentual()
		{
			if (this.FormatSettingPercentual != null)
			{
				return;
			}
			int nDz = 0;
			if ((LabellingMode & ChartLabellingMode.Percent) == ChartLabellingMode.Percent)
			{
				FliesskommazahllFormatSetting fsk = this.FormatSetting as FliesskommazahllFormatSetting;
				nDz = fsk != null ? fsk.Dezimalstellen : 0;
			}
			m_FormatSettingPercentual = CreateDefaultFormatSettingPercentual(nDz);
		}

		/// <summary>
		/// Writes the same attribute and element names that ReadXml expects, including the
		/// defaults-bearing RefSize and RefValue.
		/// </summary>
		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xw = new LTXmlWriterHelper(writer);
			xw.WriteAttributeString("RefSize", m_dRefSize);
			xw.WriteAttributeString("RefValue", m_dRefValue);
			xw.WriteEnumValue("ChartPartSortMode", ChartPartSortMode);
			xw.WriteEnumValue("ChartSizingModel", SizingModel);
			xw.WriteEnumValue("SizeValueCalculation", ChartSizeDataInputMode);
			xw.WriteEnumValue("ValueScalingOp", this.ValueScalingOp);
			xw.WriteEnumValue("LabellingMode", m_labellingMode);
			xw.WriteAttributeString("Threshold", m_threshold);
			xw.WriteEnumValue("ThresholdMode", m_thresholdMode);
			xw.WriteAttributeString("SizeShadow", this.SizeShadow);
			xw.WriteAttributeString("InvariantMaxSize", this.InvariantMaxSize);
			xw.WriteEnumValue("DataChangeSizingMode",this.DataChangeSizingMode);
			
			// Count must precede the per-part elements, because ReadXml registers one Brush and
			// one Labels reader per counted part.
			xw.WriteAttributeString("Count", this.PartCount);
			xw.Write("Font", this.Font);
			xw.Write("FormatSetting", m_formatSetting);
			xw.Write("FormatSettingPercentual", m_FormatSettingPercentual);
			xw.Write("BorderPen", this.BorderPen);
			xw.Write("ColorShadow", this.ColorShadow);
			xw.Write("TextBrush", this.m_textBrush);
			for (int i = 0; i < PartCount; i++)
			{
				xw.Write("Brush" + i, m_chartParts[i].Brush);
				xw.Write("Labels" + i, new StringAttributeElementSerializer() { String = m_chartParts[i].Label }, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
			}
			xw.WriteBaseClass();
			xw.Write("ExtendedProperties", this.ExtendedProperties);
		}

		/// <summary>
		/// Builds a fresh equidistant classification over 0 to 1 with one class per chart part,
		/// copying each part's cloned brush and label, so changing the result leaves the chart
		/// parts untouched.
		/// </summary>
		public Classify.Klassifizierung PseudoKlassifizierung
		{
			get
			{
				Classify.Klassifizierung kl = new Classify.Klassifizierung();
				kl.GenAequidistant(this.PartCount, 0, 1);
				for (int i = 0; i < this.PartCount; i++)
				{
					kl.GetKlasse(i).farbe = (Brush)this.ChartParts[i].Brush.Clone();
					kl.GetKlasse(i).bezeichnung = this.ChartParts[i].Label;
				}
				return kl;
			}
		}

		/// <summary>
		/// A counter rather than a flag, so nested BeginInit and EndInit pairs work; painting
		/// resumes only when the count returns to zero.
		/// </summary>
		private bool Initializing
		{
			get { return m_nEditCount > 0; }
		}

		private int m_nEditCount = 0;

		public void BeginInit()
		{
			m_nEditCount++;
		}

		/// <summary>
		/// An unmatched EndInit drives the count below zero, which the assertion reports.
		/// </summary>
		public void EndInit()
		{
			--m_nEditCount;
			TraceHelper.Assert(m_nEditCount >= 0, false);
		}

		/// <summary>
		/// Reports the current font as the only external resource.
		/// </summary>
		IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
		{
			yield return new ExternalFontResource(this.Font);
		}


		/// <summary>
		/// Kept private behind the explicit interface event, so only AllowUserChangeShading raises
		/// it.
		/// </summary>
		private event UseShadingPropertyChangeHandler _useShadingPropertyChange;
		
		event UseShadingPropertyChangeHandler IUseShadingPropertyChangeEvent.UseShadingPropertyChange
		{
			add { _useShadingPropertyChange += value; }
			remove { _useShadingPropertyChange -= value; }
		}

		/// <summary>
		/// With no subscribers the change is allowed; otherwise every handler sees the same
		/// arguments, and any one of them can veto by setting Cancel.
		/// </summary>
		protected bool AllowUserChangeShading(bool currentValue, bool newValue)
		{
			if (_useShadingPropertyChange == null) return true;
			UseShadingPropertyChangeArgs e = new UseShadingPropertyChangeArgs(currentValue, newValue);
			_useShadingPropertyChange(this,e);
			return !e.Cancel;
		}


		/// <summary>
		/// Multiplies every absolute size by the factor. For example, a factor of 2 doubles the
		/// reference size, the invariant maximum, the shadow offset, the font and the pen width.
		/// The threshold is scaled only in ThresholdSize mode. A factor of 0 or below makes the
		/// ReferenceSize setter throw, while InvariantMaxSize silently keeps its old value.
		/// </summary>
		public virtual void ScaleSizes(double faktor)
		{
			ReferenceSize *= faktor;
			InvariantMaxSize *= faktor;

			if (this.ThresholdMode == ThresholdMode.ThresholdSize)
			{
				Threshold *= faktor;
			}
			SizeShadow = (float) (SizeShadow*faktor);
			Font = Font.Scale((float) faktor);
			// The pen width is changed in place, so no BorderPen events fire for it.
			if (BorderPen != null)
			{
				BorderPen.Width = (float) (BorderPen.Width*faktor);
			}
		}

		/// <summary>
		/// Simple holder for the largest and smallest values that subclasses report for size-legend
		/// samples.
		/// </summary>
		public class ChartSizeSampleMinMaxValues
		{
			public double LargestChartValue;

			public double SmallestChartValue;
		}

		public abstract ChartSizeSampleMinMaxValues GetChartSizeSampleMinMaxValues(double?[] daten);

		/// <summary>
		/// Vektor von Daten, der für Zeichnung des Diagramms verwendet wird.
		/// </summary>
		public double?[] Data
		{
			get { return m_data; }
			set { m_data = value; }
		}


		protected double?[] m_data;

		internal EditorOptions CurrentEditOptions { get; set; }

		private double[] m_sampleValues;

		/// <summary>
		/// Used by PaintLegend only when its length equals PartCount; otherwise the legend falls
		/// back to all-one values.
		/// </summary>
		public double[] SampleValues
		{
			get { return m_sampleValues; }
			set { m_sampleValues = value; }
		}

		/// <summary>
		/// Draws a legend sample into rtCenter. The sample is first measured with a null graphics,
		/// then scaled to fit the rectangle and painted once. A non-null graphics is required,
		/// since its smoothing mode is set before anything else, and an exception in the process is
		/// logged and the bounds reached so far are returned.
		/// </summary>
		public RectangleF PaintLegend(IGraphics g, RectangleF rtCenter)
		{
			if (PartCount==0)
				return RectangleF.Empty;

			RectangleF rtDefault = RectangleF.Empty;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			PointF ptCenter = rtCenter.GetCenter();

			double?[] values = null;

			// Fallback sample values are all 1, with one extra slot in LastValueIsSizeValue mode
			// so the vector has the expected length.
			if (m_sampleValues == null || m_sampleValues.Length != PartCount)
			{
				int nLen = PartCount;
				if (this.ChartSizeDataInputMode == ChartSizeDataInputModes.LastValueIsSizeValue)
					nLen++;

				values = new double?[nLen];
				for (int i = 0; i < nLen; i++)
				{
					values[i] = 1;
				}

			}
			else
			{
				values = m_sampleValues.ToDoubleNullableArray();
			}
			try
			{
				// für den Fall, dass das Diagramm implosiv skaliert ist (z.B.: Tortendiagramm, Landkarte)
				int nMaxTry = 5;
				int nTry = 0;
				// Up to five measuring attempts are made; each attempt that yields a nonzero
				// extent of at most 0.1 in both directions multiplies every value by 10 and
				// repeats.
				while (nTry++ < nMaxTry)
				{
					// The null graphics makes PaintChart measure only and skip the shadow pass.
					rtDefault = this.PaintChart(null, ptCenter, values);
					// The loop stops on zero-width or zero-height bounds, or once either side
					// exceeds 0.1. For example, bounds of 0.05 × 0.05 trigger one more attempt
					// with the values multiplied by 10.
					if (rtDefault.Width == 0 || rtDefault.Height == 0
						|| Math.Abs(rtDefault.Width)>0.1f
						|| Math.Abs(rtDefault.Height)>0.1f)
					{
						// Objekt ist nach dem 1. Zeichnen implosiv skaliert,  
						// oder nur direkt im Bild gezeichnet
						break;
					}
					// Damit implosiv skalierte Objekte vergrößert werden 
					for (int i = 0; i < values.Length; i++)
					{
						// Multiplying a nullable value keeps null entries null.
						values[i] *= 10;
					}
				}
					// Projektion:
				if (Math.Abs(rtDefault.Width)<0.01f)
				{
					// Extents under 0.01 are treated as zero before normalizing, so
					// near-degenerate shapes count as lines.
					rtDefault.Width = 0;
				}
				if (Math.Abs(rtDefault.Height)<0.01f)
				{
					rtDefault.Height = 0;
				}
				rtDefault = rtDefault.GetNormalized();
				// A shape with width but no height gets a height of one hundredth of its width, so
				// that it can still be fitted.
				if (rtDefault.Width != 0 && rtDefault.Height == 0)
				{
					rtDefault.Height = rtDefault.Width/100f;
				}
				// Only shapes with a positive height are fitted and drawn; others return the
				// measured bounds without painting.
				if (rtDefault.Height > 0)
			{
					rtDefault = rtCenter.IsotropicFitEnlarge(rtDefault);
					RectangleF rtSoll = rtCenter;
					// The target area is the legend rectangle shrunk by an eighth of its size on
					// each side, leaving 75% of its width and height.
					rtSoll.Inflate(-rtSoll.Width/8f, -rtSoll.Height/8f);

					// The transformation maps the measured bounds onto the target area; it is
					// applied on top of the current transform, which is restored in finally.
					Matrix mtx = rtDefault.GetTransformation(rtSoll);

					IGraphicsStateEx state = GraphicsStateHelper.SaveTransform(g);
					try
					{
						g.MultiplyTransform(mtx);

						rtDefault = PaintChart(g, ptCenter, values);
				}
				finally
				{
					GraphicsStateHelper.RestoreTransform(g, state);
				}
			}
			}
			catch(Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}
			return rtDefault;
		}

		/// <summary>
		/// During the shadow pass, which sets DrawContourOnly, every fill is replaced by the shadow
		/// brush.
		/// </summary>
		protected Brush GetRealBrush(Brush b, PaintChartDrawArgs pcda)
		{
			if (pcda.DrawContourOnly)
			{
				return m_brushShadow;
			}
			else
			{
				return b;
			}
		}

		private static Pen s_transparentPen;

		/// <summary>
		/// During the shadow pass, outlines use the transparent pen, so the shadow shows only
		/// filled areas.
		/// </summary>
		protected Pen GetRealPen(Pen p, PaintChartDrawArgs pcda)
		{
			if (pcda.DrawContourOnly)
			{
				return s_transparentPen;
			}
			else
			{
				return p;
			}
		}

		/// <summary>
		/// A single clone of the generic default format shared by all charts; DrawLabel overwrites
		/// its alignments on each call.
		/// </summary>
		private static StringFormat s_textformat = (StringFormat)StringFormat.GenericDefault.Clone();
	}
}
