using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Charts.Internal;
using BriveVik.Common;
using BriveVik.Data;
using BriveVik.Data.Aggregation;
using BriveVik.Drawing;
using System.Xml.Serialization;
using System.Xml;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Xml;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics.Clipping;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Text;

namespace BriveVik.Charts
{
	/// <summary>
	/// Zählpunkte werden pro Datensatz in einem rechteckigen/quadratischen Rahmen dargestellt.
	/// </summary>
	[DefaultResourceClass(typeof( Charts ))]
	public class SymbolMatrix : BaseOneDimChart, IAutoUpdateChartSettings
	{
		/// <summary>
		/// Defines the mode of how to draw a partially filled symbol.
		/// </summary>
		public enum PartialSymbolDrawModes 
		{
            /// <summary>
            /// defines <see cref="PartialSymbolDrawModes"/> Clip
            /// </summary>
            Clip,

            /// <summary>
            /// defines <see cref="PartialSymbolDrawModes"/> ScaleDown
            /// </summary>
            ScaleDown,
		};

		/// <summary>
		/// StringConverter für ein Property vom Typ <see cref="PartialSymbolDrawModes"/>.
		/// </summary>
		public class PartialSymbolDrawModesTypeConverter : KlartextTypeConverter
		{
			/// <summary>
			/// StringConverter für ein Property vom Typ <see cref="PartialSymbolDrawModes"/>.
			/// </summary>
			public PartialSymbolDrawModesTypeConverter()
				: base(new object[] {
					PartialSymbolDrawModes.Clip,
					PartialSymbolDrawModes.ScaleDown},
					new string[] {
						Charts.Abschneiden,
						Charts.Verkleinern
					})
			{
			}
		}
		/// <summary>
		/// Symbol, das für jede Symboleinheit gezeichnet wird.
		/// </summary>
		protected TransparentImage m_img = DefaultTransparentImage.Instance;
		/// <summary>
		/// A weight factor for the chart as the reference value relates to.
		/// </summary>
		protected float m_fValuePerSymbol = 1.0f;		

		/// <summary>
		/// defines mode of drawing a partially filled symbol.
		/// </summary>
		protected PartialSymbolDrawModes m_partialSymbolDrawMode = PartialSymbolDrawModes.ScaleDown;

		/// <summary>
		/// Anzahl Symbole pro Reihe
		/// </summary>
		protected int m_nSymbolsPerRow = 4;
        
        /// <summary>
        /// maximale Anzahl Spalten im Zählbild
        /// </summary>
        private int m_nMaxCols = 10;

		/// <summary>
		/// Sollen Datenspalten und die Symbolspalten zusammenfallen ? 
		/// </summary>
		protected bool m_bNewValueStartsNewRow = true;
		
		/// <summary>
		/// Descending starts each column at the bottom and stacks upward; Ascending starts at the
		/// top and stacks downward (see InitialColY and OffsetYSgn).
		/// </summary>
		private SortOrder m_rowSortOrder = SortOrder.Descending;
        /// <summary>
        /// Shared marker drawn in place of a symbol when a value needs more symbols than the column
        /// limit allows; built once by the static constructor.
        /// </summary>
        private static TransparentImage s_dotDotDot;
        private Orientation m_orientierung;
        /// <summary>
        /// Each symbol cell is 1.2 times the symbol size, leaving a gap between symbols. Example:
        /// symbol width 10 gives a column pitch of 12. Symbolwidth and
        /// GetPseudoValueForSizeCalculation divide by the same factor so that symbol plus gap fits
        /// the reference size.
        /// </summary>
        private const float AufschlagSymbolwidth = 1.2f;

        /// <summary>
        /// Brush and pen are shared by all instances; DrawPercentualImage sets their Color before
        /// every fill or outline, so each use must assign it first.
        /// </summary>
        private static BriveVik.Drawing.SolidBrush s_sbRect = new SolidBrush(Color.Black);
        private static BriveVik.Drawing.Pen s_pnRect = new Pen(Color.Black, 0);


		/// <summary>
		/// Create a new instance of this chart control.
		/// </summary>
        public SymbolMatrix()
            : base()
        {
            // Negative values become 0 in DoNegativeValueHandling, because a negative count of
            // symbols cannot be drawn.
            m_negativeValueHandling = NegativeValueHandling.SetTo0;

        }

        /// <summary>
        /// Get xaml definition for icon/bitmap of this chart.
        /// </summary>
        /// <returns></returns>
        public static string GetTypeIconXamlDef()
        {
            return Charts.ZaehldiagrammeXaml;
        }

        /// <summary>
        /// Get icon/bitmap of this chart.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static IImage GetTypeIcon(BriveVik.Common.Graphics.IconProviderArgs args) 
        {           
            return BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap(typeof(SymbolMatrix).FullName, GetTypeIconXamlDef(), args.Size, args.BackColor);
        }       

		/// <summary>
		/// Inits type-wide resources for the <see cref="SymbolMatrix"/> chart class.
		/// </summary>
		static SymbolMatrix()
		{
			LtPropertySpecTypeDescriptionProvider.Register( typeof (SymbolMatrix) );
            TypeIconProviders.Register(typeof(SymbolMatrix), args => GetTypeIcon(args));
			// Runs after registration so the marker image is in the global cache before any
			// instance draws.
			InitDotDotDot();
		}

		/// <summary>
		/// the captio of this chart colleccted within the symbol catalog.
		/// </summary>
        public static string Caption
        {
            get { return Charts.Zaehldiagramm; }
        }

		/// <summary>
		/// The marker is looked up by FileName, so the name set here must equal the key passed to
		/// PutImage.
		/// </summary>
		private static void InitDotDotDot()
		{
            System.IO.MemoryStream ms = new System.IO.MemoryStream( Charts.DotDotDot);
            IImage bmpDotDot = Factories.Instance.CreateImage(ms);
            s_dotDotDot = new TransparentImage();
            s_dotDotDot.FileName = "BriveVik.Charts.SymbolMatrix.DotDotDot";
            s_dotDotDot.ColorizeMode = ColorizeMode.Colorize;
            s_dotDotDot.EmbedPicture = false;

            BriveVik.Common.Graphics.TransparentImage.GlobalImageCache.PutImage( s_dotDotDot.FileName, bmpDotDot);
		}
		/// <summary>
		/// Get the reference value for a set of data.
		/// </summary>
		/// <param name="daten"></param>
		/// <returns>the chart relevant value of the data set</returns>
		protected override double GetPseudoValueForSizeCalculation(double?[] daten)
		{
			// The returned value is scaled for width-proportional sizing only.
			BriveVik.Common.Logging.TraceHelper.Assert( SizingModel == ChartSizingModel.WidthProportional , false );

			// Nulls are dropped and negatives filtered out, matching how PaintChart treats
			// negatives.
			double dresult = NullableDoubleConverter.ToDouble(Sum.CalcSum(daten.ToDoubles( ).Where( _d => _d>=0)));

			// Example: sum 20 with 4 symbols per column gives 80, then 80 / 1.2 = 66.67.
			dresult *= this.SymbolsPerColumn ;
            dresult = dresult / AufschlagSymbolwidth;
			return dresult;
		}

        /// <summary>
        /// Orientation of the chart.
        /// </summary>
		public virtual Orientation Orientation
		{
			get
			{
				return m_orientierung;
			}
			set
			{
				if (this.m_orientierung == value)
				{
					return;
				}
				this.m_orientierung = value;
				this.RaisePropertyChangedEvent("Orientation");
			}
		}

        /// <summary>
        /// Features of this chart.
        /// </summary>
		protected override bool AllowEditBorderPenColor
		{
			get
			{
				return false;
			}
        }

        /// <summary>
        /// Image to use per unit of <see cref="ValuePerSymbol"/> height.
        /// </summary>
        /// <example>
        /// if <see cref="ValuePerSymbol"/> is 1 and the value for one bar section is 1 then the image will be drawn in a height of 1 unit in CCS.
        /// Note: the drawing of symbols may be inaccurate for current GDI+ version(s) if a value of <see cref="ValuePerSymbol"/> is too extreme,
        /// which results in drawing using very small width or height units.
        /// </example>
        [CategoryRes("Darstellung", 4)]
        [LTPropertyRes("Symbol", Order = 10)]
		public TransparentImage Image
		{
			get
			{
				return this.m_img;
			}
			set
			{
				if (this.m_img == value)
				{
					return;
				}
				this.RaisePropertyChangingEvent("Image");
				this.m_img = value;
				this.RaisePropertyChangedEvent("Image");
            }
        }

        /// <summary>
        /// Weight per symbol of this chart.
        /// </summary>
        /// <example>
        /// if value of a single chart point is 5 and <see cref="ValuePerSymbol"/> is 1 then 5 symbols will be drawn.
        /// </example>
        [CategoryRes("Darstellung", 4)]
		[LTPropertyRes("WertProSymbol", Order = 11 )]
		public float ValuePerSymbol
		{
			get
			{
				return this.m_fValuePerSymbol;
			}
			set
			{
				if (this.m_fValuePerSymbol == value)
				{
					return;
				}
				if (value <= 0f)
				{
					throw new ArgumentOutOfRangeException("value", Charts.WertMussGroesserAls0Sein );
				}
				this.RaisePropertyChangingEvent("ValuePerSymbol");
				this.m_fValuePerSymbol = value;
                this.RaisePropertyChangedEvent("ValuePerSymbol");

            }
        }

        /// <summary>
        /// Mode of drawing partially filled symbols. if a SymbolMatrix value is 10.1 and
        /// the symbol has a weight of 10.0 then 1.1% of the last symbol cell is partially filled.
        /// </summary>
        [CategoryRes("Darstellung", 4)]
		[LTPropertyRes("DarstellungUnvollstaendigerSymbole", Order = 12 )]
		[TypeConverter(typeof(PartialSymbolDrawModesTypeConverter))]
		public PartialSymbolDrawModes PartialSymbolDrawMode
		{
			get
			{
                return m_partialSymbolDrawMode;
			}
			set
			{
                if (m_partialSymbolDrawMode == value)
				{
					return;
				}
				this.RaisePropertyChangingEvent("PartialSymbolDrawMode");
                m_partialSymbolDrawMode = value;
                this.RaisePropertyChangedEvent("PartialSymbolDrawMode");

			}
		}

        /// <summary>
        /// Height of the symbol leading to the largest amount of symbols of all datasets associated with the current layer.
        /// </summary>
		public float Symbolwidth
		{
			get
			{
                // Old mode sizes from the column count needed for the reference value. Example:
                // ReferenceValue 100, ValuePerSymbol 5 gives 20 symbols. Four per column gives 5
                // columns. With ReferenceSize 60 that is 60 / 5 = 12, and 12 / 1.2 = 10. Integer
                // division drops a partly filled column: 22 symbols also give 5.
                if (this.m_bOldSizeMode)
                {
                    var amount = (int)Math.Ceiling(this.ReferenceValue / this.ValuePerSymbol);
                    amount /= SymbolsPerColumn;
                    // Clamped to at least one column and at most MaxCols per chart part.
                    amount = Math.Max(amount, 1);
                    amount = Math.Min(this.MaxCols * this.ChartParts.Count, amount);

                    return (float)(this.ReferenceSize / amount) / AufschlagSymbolwidth;
                }

                // The 500 factor cancels out: neededAmount is always 500, so the width is
                // ReferenceSize * ValuePerSymbol * SymbolsPerColumn / ReferenceValue / 1.2. With
                // the numbers above this is also 10. A ReferenceValue of 0 gives a non-finite
                // width.
                double scalingFactorForReferenceSize = ValuePerSymbol * this.SymbolsPerColumn / this.ReferenceValue * 500;
                double shownReferenceValue = this.ReferenceValue * scalingFactorForReferenceSize;
                double shownReferenceSize = this.ReferenceSize * scalingFactorForReferenceSize;

                double neededAmount = shownReferenceValue / (ValuePerSymbol * this.SymbolsPerColumn);

                float fSymbolwidth = (float)(shownReferenceSize / neededAmount) / AufschlagSymbolwidth ;

                return fSymbolwidth;
            }
		}

        /// <summary>
        /// Size of one symbol.
        /// </summary>
		public SizeF Symbolsize
		{
			get
			{
                // Without an image the symbol is square.
                float fSymbolwidth = this.Symbolwidth;
				if (Image == null)
				{
					return new SizeF(fSymbolwidth,fSymbolwidth);
                }
                
                // Old mode keeps the computed value as height and derives the width from the image
                // aspect. The new mode keeps it as width. Example: a 20x10 image with value 10
                // gives 20x10 in old mode and 10x5 in new mode.
                if (m_bOldSizeMode)
                {
                    return new SizeF((fSymbolwidth * Image.Size.Width) / Image.Size.Height, fSymbolwidth);
                }
                else
                {
                    return new SizeF(fSymbolwidth, (fSymbolwidth * Image.Size.Height) / Image.Size.Width);
                }
			}
		}

        /// <summary>
        /// Amount of symbols per column.
        /// </summary>
        [CategoryRes("Anordnung", 2)]
        [LTPropertyRes("SymboleProSpalte", Order = 21)]
		public int SymbolsPerColumn
		{
			get
			{
				return m_nSymbolsPerRow;
			}
			set
			{
				if (this.m_nSymbolsPerRow == value)
				{
					return;
				}
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value", Charts.WertMussGroesserAls0Sein);
				}
				this.RaisePropertyChangingEvent("SymbolsPerColumn");
				this.m_nSymbolsPerRow = value;
                this.RaisePropertyChangedEvent("SymbolsPerColumn");
            }
        }

        /// <summary>
        /// Max amount of columns used before the rendering continues with the next row.
        /// </summary>
        [CategoryRes("Anordnung", 2)]
        [LTPropertyRes("MaxAnzahlDargestellterSpalten", Order = 22)]
		public int MaxCols
		{
			get
			{
				return m_nMaxCols;
			}
			set
			{
				if (this.m_nMaxCols== value)
				{
					return;
                }
				this.RaisePropertyChangingEvent("MaxCols");
				this.m_nMaxCols = value;
                this.RaisePropertyChangedEvent("MaxCols");
            }
        }

        /// <summary>
        /// Whether or not to start a new row with a new data set or to put all chart points
        /// side-by-side, initially.
        /// </summary>
        [CategoryRes("Anordnung", 2)]
		[LTPropertyRes("NachDatenspaltenAufteilen", Order = 23 )]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool NewValueStartsNewRow
		{
			get
			{
				return m_bNewValueStartsNewRow;
			}
			set
			{
				if (m_bNewValueStartsNewRow == value)
				{
					return;
				}
				this.RaisePropertyChangingEvent("NewValueStartsNewRow");
				this.m_bNewValueStartsNewRow = value;
                this.RaisePropertyChangedEvent("NewValueStartsNewRow");
				}
		}

        /// <summary>
        /// Auffüllung der Spalten. 
        /// </summary>
        [CategoryRes("Anordnung", 2)]
        [LTPropertyRes("AuffuellenDerSpalten", Order = 24)]
        [TypeConverter(typeof(SortOrderTypeConverter))]
		public SortOrder RowSortOrder
		{
			get
			{
                return m_rowSortOrder;
            }
			set
			{
                if (m_rowSortOrder == value)
				{
					return;
				}
				this.RaisePropertyChangingEvent("RowSortOrder");
                m_rowSortOrder = value;
                this.RaisePropertyChangedEvent("RowSortOrder");

            }
		}

        /// <summary>
        /// Color of bar contour around symbols.
        /// </summary>
        /// <remarks>
        /// Not applicable in this type of chart.
        /// </remarks>
		public override Color BorderPenColor
		{
			get
			{
				return base.BorderPenColor;
			}
			set
			{
				base.BorderPenColor = value;
			}
		}

        #region BaseChart Implementation

        /// <summary>
        /// Get the preferred sum mode of this chart.
        /// </summary>
		public override CalcSizeMode ChartCalcSizeMode
        {
            get { return CalcSizeMode.Sum; }
        }

        /// <summary>
        /// Get min/max values for this chart. Since the negative values of this chart are ignored, the ChartSizeSampleMinMaxValues
        /// actually should be returned as [0,SUM].
        /// </summary>
        /// <param name="daten"></param>
        /// <returns></returns>
        public override ChartSizeSampleMinMaxValues GetChartSizeSampleMinMaxValues(double?[] daten)
        {
			var csmmv = new ChartSizeSampleMinMaxValues();

			// Both ends equal the sum of non-negative values, so the range collapses to a single
			// point.
			csmmv.SmallestChartValue = NullableDoubleConverter.ToDouble(Sum.CalcSum(daten.ToDoubles().Where( _d => _d>=0)));
			csmmv.LargestChartValue = csmmv.SmallestChartValue;

			return csmmv;
        }

        /// <summary>
        /// Draw a label and the chart size unit to CSS rectangle. This actually represeents the reference value.
        /// </summary>
        /// <param name="cslParmas"></param>
        /// <returns></returns>
        public override RectangleF PaintChartSizeContour(ChartSizeLegendParams cslParmas)
		{
			var g = cslParmas.Graphics;

			StringFormat sfFMS = (StringFormat)StringFormat.GenericTypographic.Clone();
			
			sfFMS.LineAlignment = StringAlignment.Center;
			sfFMS.Alignment = StringAlignment.Near;

			var rgns = new List<RectangleF>();

			var parWh = this.Symbolsize;

			// The legend shows one symbol followed by "= <ValuePerSymbol>" in the chart's number
			// format, plus the optional suffix after a space.
			string strLabel = "= " + ValuePerSymbol.ToString(((IFormatString)this.FormatSetting).FormatString);
			if (string.IsNullOrEmpty(cslParmas.LabelSuffix) == false)
			{
				strLabel = strLabel + " " + cslParmas.LabelSuffix;
			}
			SizeF szWidthLabel = g.MeasureString(strLabel, cslParmas.Font);
			// The legend box is the symbol plus the label side by side; its height is the taller
			// of the two.
			float fTotalWidth = parWh.Width + szWidthLabel.Width;
			float fTotalHeight = Math.Max(parWh.Height, szWidthLabel.Height);

			var rt = new RectangleF(cslParmas.Center.X - fTotalWidth / 2, cslParmas.Center.Y - fTotalHeight / 2, fTotalWidth, fTotalHeight);

            // Measuring callers get the centered box without anything being drawn.
            if (cslParmas.CalcOnly)
            {
                sfFMS.Dispose();
                return rt;
            }

            // Puts the symbol center half a symbol width inside the left edge of the box.
            PointF ptCenter = new PointF(cslParmas.Center.X + (-fTotalWidth + parWh.Width) / 2, cslParmas.Center.Y);


			Color col = CommonBrush.GetRepresentativeColor(cslParmas.Brush);

					Image.DrawImages( new TransparentImageDrawArgs( g, parWh, ptCenter, col) );

					// Only the whole legend box is reported as the drawn region.
					rgns.Add(rt);

			// Draw legend text


			PointF ptLabel = new PointF( ptCenter.X + (parWh.Width/2)*AufschlagSymbolwidth, ptCenter.Y);

			TextPaint.Draw(g, strLabel, cslParmas.Font, cslParmas.TextBrush, ptLabel, sfFMS);

			cslParmas.OutDrawnRegions = rgns.ToArray();
			sfFMS.Dispose();

			return rt;
        }

        /// <summary>
        /// Draw part of the symbol in a given percentage.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rt"></param>
        /// <param name="fPercent"></param>
        /// <param name="colorization"></param>
        protected void DrawPercentualImage(IGraphics g, RectangleF rt, float fPercent, Color colorization)
		{
			// fPercent of 100 or more draws the whole symbol. Full symbols in PaintChart pass
			// values far above 100.
			RectangleF rtFullSymbol = rt;
			PointF ptCenter = rtFullSymbol.GetCenter();

			// Used only in Clip mode: keeps the left fPercent share of the width.
			RectangleF rtPercentualSymbol = new RectangleF(rtFullSymbol.Left, rtFullSymbol.Top, rtFullSymbol.Width * fPercent / 100, rtFullSymbol.Height);

            IGraphicsStateEx gs = null;

            if (fPercent<100)
			{
				// Both sides are scaled by the square root so the area follows the percentage.
				// Example: 25 percent gives factor 0.5, which is half width, half height and a
				// quarter of the area. ptCenter was taken before scaling, so the smaller symbol
				// stays centered in its cell.
				if (PartialSymbolDrawMode == PartialSymbolDrawModes.ScaleDown)
				{
					var pfp = new ParallelogramF(rtFullSymbol);
					var pfpResize = pfp.Scale((float)Math.Sqrt(fPercent / 100));

					rtFullSymbol = pfpResize.Bounds;
				}
				else
				{
					// gs is set only here, so only a clip saved in Clip mode is restored at the
					// end.
					gs = GraphicsStateHelper.SaveClip(g);

					ClippingOps.IntersectClip(g, rtPercentualSymbol);
				}
			}

			// Below 1.5 device units in both directions the image is replaced by a filled
			// rectangle in the same color.
			SizeF szWorld = rtFullSymbol.Size.TransformSize(g.Transform);

			if (szWorld.Width < 1.5f && szWorld.Height < 1.5f)
			{
				s_sbRect.Color = colorization;
                g.FillRectangle(s_sbRect, ptCenter.X - rtFullSymbol.Size.Width / 2, ptCenter.Y - rtFullSymbol.Size.Height / 2, rtFullSymbol.Size.Width, rtFullSymbol.Size.Height);

				s_pnRect.Color = colorization;
				// The outline is drawn only for a positive width and height.
				if (rtFullSymbol.Size.Width>0f)
				{
					if (rtFullSymbol.Size.Height>0f)
					{
                        g.DrawRectangle(s_pnRect, ptCenter.X - rtFullSymbol.Size.Width / 2, ptCenter.Y - rtFullSymbol.Size.Height / 2, rtFullSymbol.Size.Width, rtFullSymbol.Size.Height);		
					}
				}
			}
			else
			{					
				Image.DrawImages( new TransparentImageDrawArgs( g, rtFullSymbol.Size, ptCenter, colorization) );
			}

            if (gs != null)
            {
                GraphicsStateHelper.RestoreClip( g, gs );
            }

		    gs = null;
		}

		private float InitialColY(RectangleF frtBounds)
		{
			if (this.RowSortOrder == SortOrder.Ascending)
			{
				return frtBounds.Top;
			}
			else
			{
				// Descending order starts the first symbol one symbol height above the bottom
				// edge.
				return frtBounds.Bottom - this.Symbolsize.Height;
			}
		}

		private float OffsetYSgn 
		{
			get
			{
				if (this.RowSortOrder == Common.SortOrder.Ascending)
				{
					return +1f;
				}
				else
				{
					return -1f;
				}
			}
		}

        /// <summary>
        /// Draw the chart at a CCS area given by ptCenter using a certain data set.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ptCenter"></param>
        /// <param name="data"></param>
        /// <param name="paintArgs"></param>
        /// <returns></returns>
        protected override RectangleF PaintChart(IGraphics g, PointF ptCenter, double?[] data, PaintChartDrawArgs paintArgs)
		{
			// nCols sums the columns of all parts. nMaxRows is the symbols per column actually
			// used, never more than m_nSymbolsPerRow.
			int nCols = 0;
			int nMaxRows = 0;

			if (CheckAllNull(data))
			{
				return RectangleF.Empty;
			}

			data = this.DoNegativeValueHandling(data);

			var  parWh = this.Symbolsize;
			var parSpace = new SizeF(parWh.Width * AufschlagSymbolwidth, parWh.Height * AufschlagSymbolwidth);

			int nTotalSymbolcount = 0;

			// data is indexed by chart part, here and in the drawing loop, so it must hold one
			// entry per item of ChartParts.
			for (int i = 0; i < this.ChartParts.Count; i++)
			{
                double d = NullableDoubleConverter.ToDouble( data[i]);
				float fsymbolCount = (float)(d / m_fValuePerSymbol);

				// Example: value 10 with ValuePerSymbol 1 and 4 per column gives ceil(10 / 4) = 3
				// columns, capped at MaxCols.
				int nRows = (int)Math.Ceiling(fsymbolCount / m_nSymbolsPerRow);
				nRows = Math.Min(nRows, this.MaxCols);
				nCols += nRows;

				nMaxRows = Math.Min(Math.Max(nMaxRows, (int)Math.Ceiling(fsymbolCount)), m_nSymbolsPerRow);
                nTotalSymbolcount += (int)Math.Ceiling(fsymbolCount);
			}
			// When parts share columns, the column count comes from the total. Example: parts 1
			// and 2 with 4 per column need 1 shared column instead of 1 + 1.
			if (this.NewValueStartsNewRow == false)
			{
				nMaxRows = Math.Min(nTotalSymbolcount, this.m_nSymbolsPerRow);
				nCols = Math.Min(nCols, (int)Math.Ceiling((float)nTotalSymbolcount / m_nSymbolsPerRow));
			}

			var sizeTotal = new SizeF(nCols * parSpace.Width, nMaxRows * parSpace.Height);

			var rtBoundingBox = new RectangleF(ptCenter.X - sizeTotal.Width / 2, ptCenter.Y - sizeTotal.Height / 2, sizeTotal.Width, sizeTotal.Height);

            if (BriveVik.Drawing.RectangleFExtensions.IsAreaEmpty(rtBoundingBox))
            {
                return Get0SizeRect(g, ptCenter);
            }

			// A null graphics only measures; thresholds are not applied to the returned size.
			if (g == null)
			{
				return rtBoundingBox;
			}

			// ThresholdSize compares the box width; ThresholdValue below compares the sum.
			if (this.ThresholdMode == ThresholdMode.ThresholdSize && rtBoundingBox.Width < this.Threshold)
			{
				return RectangleF.Empty;
			}

			var pnPen = this.GetRealPen( BorderPen, paintArgs);

			var posCenter = new PointF(rtBoundingBox.Left + rtBoundingBox.Width / 2f, rtBoundingBox.Top + rtBoundingBox.Height / 2f);

			var fSumme = GetSumme(data);
			if (this.ThresholdMode == ThresholdMode.ThresholdValue && fSumme < Threshold)
			{
				return RectangleF.Empty;
			}
			// Values that were all zero or negative draw nothing.
			if (fSumme == 0)
			{
				return RectangleF.Empty;
			}

			var posCurrent = rtBoundingBox.Location;

			// Every new column restarts at this Y.
			float fInitialColY = this.InitialColY(rtBoundingBox);
			posCurrent.Y = fInitialColY;

			// Counts symbols in the current column. It carries over between parts, so with
			// NewValueStartsNewRow false the next part fills the same column.
			int colcounter = 0;

            // Maps draw position to data index according to ChartPartSortMode.
            var parter = new ChartPartSorter( data, this.ChartPartSortMode );

			for (int iUnsorted = 0; iUnsorted < data.Length; ++iUnsorted)
			{
				int isorted = parter[iUnsorted];

                var _d = NullableDoubleConverter.ToDouble(data[isorted]);

				// Counts completed columns of this part only; it restarts for each part.
				int currentrow = 0;

				var brsh = this.GetRealBrush( ChartParts[isorted].Brush, paintArgs );

				Color colorize = CommonBrush.GetRepresentativeColor(brsh);

				float fPosX = posCurrent.X;

				// Each pass draws one symbol and subtracts one ValuePerSymbol. The last pass draws
				// the remainder as a partial symbol. Example: 10.5 with ValuePerSymbol 1 gives 10
				// full symbols and one at 50 percent.
				while (_d > 0)
				{
					float fpercent = (float)(_d / m_fValuePerSymbol) * 100;

					var rtSymbol = new RectangleF(posCurrent, parWh);

					// exit loop prematurely if are data bigger than our symbolsize limits the chart (MaxCols) can handle.
					if (fpercent > 100 
						&& colcounter+1 == this.m_nSymbolsPerRow 
						&& currentrow+1 >= this.m_nMaxCols)
					{
						// The marker takes the slot of the symbol, and the rest of this value is
						// not drawn.
						s_dotDotDot.DrawImages( new TransparentImageDrawArgs( g, rtSymbol.Size, rtSymbol.GetCenter(), colorize) );
						break;
					}

					this.DrawPercentualImage(g, rtSymbol, fpercent, colorize);

					posCurrent.Y += parSpace.Height * this.OffsetYSgn;

					colcounter++;

					// A full column sends the next symbol to the start Y of the next column to the
					// right.
					if (colcounter >= m_nSymbolsPerRow)
					{
						posCurrent.Y = fInitialColY;
						posCurrent.X += parSpace.Width;
						colcounter = 0;
						currentrow++;
					}

					_d -= m_fValuePerSymbol;
				}

				// Centers the label under this part's columns. Example: start X 0, pitch 12, 5
				// symbols at 4 per column. The loop ends at X 12 with colcounter 1, so the middle
				// is 6 + 6 = 12, the center of columns spanning 0 to 24.
				float fPosMiddle = (fPosX + posCurrent.X) / 2;

				if (colcounter>0)
				{
                    fPosMiddle += parSpace.Width / 2;
                }

				// Places the label below the box, half a font size under its bottom edge.
				var pfLabel = new PointF(fPosMiddle, rtBoundingBox.Location.Y + nMaxRows * parSpace.Height + this.Font.Size / 2);

                DrawLabel(isorted, g, pfLabel, data, paintArgs);

				// The next part starts a fresh column unless the current one is still empty; a
				// column that just filled has already been advanced.
				if (this.NewValueStartsNewRow && posCurrent.Y != fInitialColY)
				{
                    posCurrent.Y = fInitialColY;
                    posCurrent.X += parSpace.Width;
					colcounter = 0;
				}
			}

			return rtBoundingBox;
        }

        #endregion
         
        #region Serialisierung

        /// <summary>
        /// Reads XML data, parses this chart object and registers all contents associated
        /// with this class.
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xtr = new LTXmlReaderHelper(reader);

			// Missing attributes keep the current field values; Orientation falls back to
			// Vertical.
			m_orientierung = xtr.GetEnumValue( "Orientation", Orientation.Vertical );
            // Fields are set directly, so values read here skip the setter range checks and raise
            // no change events.
            m_fValuePerSymbol = (float)xtr.GetAttribute("ValuePerSymbol", m_fValuePerSymbol);
			// Saved files name this attribute SymbolsPerRow although it backs SymbolsPerColumn.
			m_nSymbolsPerRow = (int)xtr.GetAttribute("SymbolsPerRow", m_nSymbolsPerRow);
            m_rowSortOrder = xtr.GetEnumValue("RowSortOrder", this.RowSortOrder);
			m_partialSymbolDrawMode = xtr.GetEnumValue("PartialSymbolDrawMode", this.PartialSymbolDrawMode);
			m_nMaxCols = (int)xtr.GetAttribute("MaxCols", m_nMaxCols);
			// Files without this attribute use the old column-count sizing. A new instance has it
			// false.
			m_bOldSizeMode = xtr.GetAttribute("OldSizeMode", true);
            xtr.ReadDelayed<TransparentImage>("Image", i => m_img = i);
			
            // Base class content is read after this class's own attributes.
            xtr.ReadElements(base.ReadXml);
		}

		private bool m_bOldSizeMode;

		/// <summary>
		/// Writes XML data contained by this chart object to given output.
		/// </summary>
		/// <param name="writer"></param>
		public override void WriteXml(XmlWriter writer)
		{
            LTXmlWriterHelper xwh = new LTXmlWriterHelper(writer);

			// Attributes go first, because an XmlWriter cannot add attributes once child content
			// such as the base class elements has been written.
			xwh.WriteEnumValue( "Orientation", m_orientierung );
            xwh.WriteAttributeString("ValuePerSymbol", m_fValuePerSymbol);
			xwh.WriteAttributeString("SymbolsPerRow", m_nSymbolsPerRow);
            xwh.WriteEnumValue("RowSortOrder", m_rowSortOrder);
			xwh.WriteEnumValue("PartialSymbolDrawMode", this.PartialSymbolDrawMode);
			xwh.WriteAttributeString("MaxCols", m_nMaxCols );
			xwh.WriteAttributeString("OldSizeMode", m_bOldSizeMode);

            xwh.WriteBaseClass(base.WriteXml);

            xwh.Write("Image", m_img);
        }

        #endregion

        #region IChart Members

        /// <summary>
        /// Get name of the data set. Model is automatically calculating a unit if displaying
        /// the chart size.
        /// </summary>
        /// <param name="sa">singular or plural</param>
        /// <returns></returns>
        public override string GetSegmentName(SegmentNameArgs sa)
        {
            switch (sa)
            {
				// Every value other than Plural yields the singular name.
				default:
                    return Charts.Symbol;
                case SegmentNameArgs.Plural:
                    return Charts.Symbole;
            }
        }

		#endregion

        void IAutoUpdateChartSettings.AutoUpdateChartSettings( IAutoUpdateChartSettingsArgs args )
		{
			if (args == null)
			{
				throw new ArgumentNullException();
			}

			// A non-positive mean sum resets the weight to 1 and skips scaling.
			if (args.MittlereSumme <= 0)
			{
				this.ValuePerSymbol = 1;
				return;
			}

			// Multiplies by 10 until the mean sum fits into MaxCols columns, then divides by 10
			// until it gives at least one symbol. Example: mean 950 with limits 10 and 4 allows 40
			// symbols; 1 becomes 10 (95 symbols), then 100 (9.5). Each step goes through the
			// setter and raises change events.
			while (this.ValuePerSymbol != 0 && args.MittlereSumme / ValuePerSymbol > this.MaxCols * this.SymbolsPerColumn)
			{
				ValuePerSymbol *= 10;
			}
			while (this.ValuePerSymbol != 0 && args.MittlereSumme / ValuePerSymbol < 1)
			{
				ValuePerSymbol /= 10;
			}
		}
    }

	/// <summary>
	/// Converter für <see cref="ThresholdMode"/>
	/// </summary>
    public class ThresholdModeTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Converter für <see cref="ThresholdMode"/>
		/// </summary>
		public ThresholdModeTypeConverter()
			: base(new object[] {
                    ThresholdMode.NoThreshold,
                    ThresholdMode.ThresholdSize, 
                    ThresholdMode.ThresholdValue }, 
				new string[] {
                    Charts.KeineSchwelle,
					Charts.Schwellgroesse,
					Charts.Schwellwert
				})
		{
		}
	}
	/// <summary>
	/// Provides a extension method to run data value of a specific chart through the
	/// selected <see cref="ValueScalingOps"/>.
	/// </summary>
	public static class ValueScalingOpsExtensions
	{
		/// <summary>
		/// Convert a data value of a specific chart to a chart height which also may be an option
		/// of <see cref="ValueScalingOps.Default"/> to simply return the value.
		/// </summary>
		/// <param name="vs"></param>
		/// <param name="d">data value</param>
		/// <returns></returns>
		public static double ScaleValue(this ValueScalingOps vs, double d)
		{
			switch (vs)
			{
				case ValueScalingOps.Log10:
					// Non-positive values map to 0 instead of an undefined logarithm.
					return (d <= 0) ? 0 : Math.Log10(d);
				case ValueScalingOps.Sqrt:
					// Keeps the sign: -9 becomes -3.
					return Math.Sqrt(Math.Abs(d)) * Math.Sign(d);
				default:
					return d;
			}
		}
	}
	/// <summary>
	/// Type converter for <see cref="ValueScalingOps"/>.
	/// </summary>
	public class ValueScalingOpsTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Create a <see cref="TypeConverter"/> listing the options of <see cref="ValueScalingOps"/>.
		/// </summary>
		public ValueScalingOpsTypeConverter()
			: base(new object[] {
                     ValueScalingOps.Default,
                     ValueScalingOps.Log10,
                     ValueScalingOps.Sqrt },
				new string[] {
                     Charts.ValueScalingOps_Default,
				     Charts.ValueScalingOps_Log10,
				     Charts.ValueScalingOps_Sqrt
				})
		{
		}
	}
}
