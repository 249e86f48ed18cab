/*
 * Settings page for a Scale element covering bar design, height and colour, scale unit and ranges,
 * segment label visibility and style, and the header text. Most properties pass through to the
 * Scale; ScaleBarHeight and the fonts are converted on the way. DisplayRange, SectorRange and
 * SectorCount are linked: changing the total or the sector width rescales the other so the sector
 * count stays the same, while changing the count rescales only the sector width. The visibility
 * option folds two Scale fields into one three-way choice, and ShowSegmentLabels serves as the
 * Condition that shows or hides the label style properties.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Offers the three combined label options with their resource captions, in the order Hide, all
    /// ticks, then first and last tick.
    /// </summary>
    public class ShowSegmentLabelsCombinedOptionsConverter : KlartextTypeConverter
	{
		public ShowSegmentLabelsCombinedOptionsConverter() 
			: base(
			new object[] { ShowSegmentLabelsCombinedOptions.Hide, ShowSegmentLabelsCombinedOptions.ShowAllTicks, ShowSegmentLabelsCombinedOptions.ShowFirstAndLastTick},
			new string[] { PropertyPages_Resources.ShowSegmentLabelsCombinedOptions_Hide, PropertyPages_Resources.ShowSegmentLabelsCombinedOptions_ShowAllTicks, PropertyPages_Resources.ShowSegmentLabelsCombinedOptions_ShowFirstAndLastTick}
			)
		{
		}
	}

	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class ScaleSurrogateEinstellungen : GenericSurrogateDarstellung
    {
        static ScaleSurrogateEinstellungen()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ScaleSurrogateEinstellungen));
        }

        public ScaleSurrogateEinstellungen(Scale element)
			: base (element)
		{
		}

        protected Scale Scale
        {
            get
            {
                return (Scale)m_wc;
            }
        }

        [CategoryMassstabsleiste]
        [LTPropertyRes ("Typ", Order = 0)]
        [Editor(typeof(ScalebarDesignsEditor), typeof (LTTypeEditor))]
        [TypeConverter(typeof(ScalebarDesignsConverter))]
        public ScalebarDesigns Design
		{
            get
            {
                return Scale.Design;
            }
            set
            {
                Scale.Design = value;            
			}
		}

		[CategoryMassstabsleiste]
		[LTPropertyRes("Hoehe", Order = 3)]
		[TypeConverter(typeof(SizeFloatConverterCm))]
		public float ScaleBarHeight
        {
            get
            {
				// The height is stored in the element's coordinate units; the getter multiplies by
				// GetCmPerCoord and the setter by GetCoordsPerCm. For example, a stored 200 with
				// 0.01 cm per coordinate shows as 2.
				return Scale.ScaleBarHeight * m_wc.GetCmPerCoord();
            }
            set
            {
				Scale.ScaleBarHeight = value * m_wc.GetCoordsPerCm();
			}
		}

        [CategoryMassstabsleiste]
        [LTPropertyRes ("Farbe", Order=4)]
        [Editor(typeof(ColorDropDownEditor), typeof (LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public Drawing.Color ScaleBarColor
        {
            get 
            {
                return Scale.BlockColor;
            }
            set 
            {
                Scale.BlockColor = value;
			}
		}

        [CategorySkalierung]
        [LTPropertyRes ("Einheit", Order=1)]
        [TypeConverter(typeof(ScaleUnitTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ScaleUnit ScaleUnit
        {
            get 
            {
                return Scale.ScaleUnit;
            }
            set 
            {
                Scale.ScaleUnit = value;
			}
		}

        [CategorySkalierung]
        [LTPropertyRes ("Gesamtbreite", Order=2)]
        [RefreshProperties(RefreshProperties.All)]
        public float DisplayRange
        {
            get 
            {
                return Scale.DisplayRange;
            }
            set 
            {
                // An unchanged value returns before any rescaling, and ranges must be positive.
                if (Scale.DisplayRange == value)
                    return;

                if (value <= 0)
                    throw new ArgumentOutOfRangeException();

                // Ratio of the new total to the old one, e.g. 2000 / 1000 = 2. The sector width is
                // multiplied by this ratio (250 becomes 500), so the sector count stays 4.
                float proportion = value / Scale.DisplayRange;
                float oldSectorCount = this.SectorCount;

                Scale.DisplayRange = value;
                // m_autoUpdatingRanges is nonzero only while a range setter writes its companion
                // value, so a setter that runs during that write skips its own adjustment.
                if (m_autoUpdatingRanges == 0)
                {
                    m_autoUpdatingRanges++;
                    // Rounded to four decimal places, so 333.33333 becomes 333.3333.
                    Scale.SectorRange = (float) Math.Round (Scale.SectorRange * proportion, 4);
                    m_autoUpdatingRanges--;
                }
			}
		}

        [CategorySkalierung]
        [LTPropertyRes ("Sektorbreite", Order=3)]
        [RefreshProperties(RefreshProperties.All)]
        public float SectorRange
        {
            get 
            {
                return Scale.SectorRange;
            }
            set 
            {
                if (SectorRange == value)
                    return;

                if (value <= 0)
                    throw new ArgumentOutOfRangeException();

                // Works like DisplayRange in reverse: the total is scaled by the same ratio. For
                // example, raising the sector width from 250 to 500 with a total of 1000 gives a
                // total of 2000, and the count is unchanged.
                float proportion = value / Scale.SectorRange;
                Scale.SectorRange = value;

                if (m_autoUpdatingRanges == 0)
                {
                    m_autoUpdatingRanges++;
                    Scale.DisplayRange = (float) Math.Round (Scale.DisplayRange * proportion, 4);
                    m_autoUpdatingRanges--;
                }
			}
		}

        [CategorySkalierung]
        [LTPropertyRes ("AnzahlSektoren", Order=4)]
        [RefreshProperties(RefreshProperties.All)]
        public float SectorCount
        {
            get 
            {
                // Scale.SectorCount is rounded to a whole number; Math.Round rounds halves to
                // even, so 2.5 shows as 2.
                return (float) Math.Round ((double)Scale.SectorCount);
            }
            set 
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException();

                // Only the sector width changes, and it is set on Scale rather than through the
                // SectorRange property, so the total stays. With total 1000 and width 250 (count
                // 4), a new count of 5 gives ratio 1.25 and width 200.
                float newSectorCount = (float) Math.Round (value);
                float proportion = newSectorCount / (float) Math.Round ((double)Scale.SectorCount);
                Scale.SectorRange = (float) Math.Round (Scale.SectorRange / proportion, 4);
			}
		}

        /// <summary>
        /// Reentry counter shared by the DisplayRange and SectorRange setters.
        /// </summary>
        private int m_autoUpdatingRanges;
        
        /// <summary>
        /// Has no grid attributes; its name is the Condition for the segment label font, colour and
        /// unit properties.
        /// </summary>
        public bool ShowSegmentLabels
        {
            get
            {
                return Scale.ShowSegmentLabels;
            }
            set 
            { 
                Scale.ShowSegmentLabels = value;
            }
        }
        
        [CategorySektorbeschriftung]
        [LTPropertyRes ("Sichtbarkeit", Order=1)]
        [TypeConverter(typeof(ShowSegmentLabelsCombinedOptionsConverter))]
        [RefreshProperties(RefreshProperties.All)]
        // Hinweis: z.B. "false" ausblenden "true" zeigen "Nur Anfang und Ende zeigen" 
        public ShowSegmentLabelsCombinedOptions ShowSegmentLabelsCombinedOptions
        {
            get 
            {
                // Hidden labels take precedence over SegmentLabellingOptions. Otherwise 0 means
                // all ticks, and any other value means first and last tick.
                if (! Scale.ShowSegmentLabels)
                    return ShowSegmentLabelsCombinedOptions.Hide;

                if (Scale.SegmentLabellingOptions == 0)
                    return ShowSegmentLabelsCombinedOptions.ShowAllTicks;

                return ShowSegmentLabelsCombinedOptions.ShowFirstAndLastTick;
            }
            set 
			{
                switch (value)
                {
                    // Hide clears only the visibility flag and keeps the previous labelling
                    // option. A value outside the three cases changes nothing.
                    case BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.ShowSegmentLabelsCombinedOptions.Hide:
                        Scale.ShowSegmentLabels = false;
                        break;
                    case BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.ShowSegmentLabelsCombinedOptions.ShowAllTicks:
                        Scale.ShowSegmentLabels = true;
                        Scale.SegmentLabellingOptions = 0;
                        break;
                    case BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.ShowSegmentLabelsCombinedOptions.ShowFirstAndLastTick:
                        Scale.ShowSegmentLabels = true;
                        Scale.SegmentLabellingOptions = BriveVik.WindowlessComponents.Special.Predefined.Decoration.ScaleBarSegmentLabelsOptions.ShowFirstAndLastTick;
                        break;
            }
        }
		}

        [CategorySektorbeschriftung]
        [LTPropertyRes ("Schriftart", Order=2, Condition="ShowSegmentLabels")]
        [Editor (typeof (FontEditor), typeof (LTTypeEditor))]
        [TypeConverter(typeof(FontTypeConverter))]
        public Drawing.Font SegmentLabelsFont
        {
            get 
            {
                // The stored font is converted against the Scale on read with
                // GetCoordsFontInPoints and converted back on write with GetPointFontInCoords.
                return Scale.Font.GetCoordsFontInPoints(Scale);
            }
            set 
            {
                Scale.Font = value.GetPointFontInCoords(Scale);
			}
		}

        [CategorySektorbeschriftung]
        [LTPropertyRes ("Schriftfarbe", Order=3, Condition="ShowSegmentLabels")]
        [Editor(typeof(ColorDropDownEditor), typeof (LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public Drawing.Color SegmentLabelsColor
        {
            get 
            {
                return Scale.TextColor;
            }
            set 
            {
                Scale.TextColor = value;
			}
		}

        [CategorySektorbeschriftung]
        [LTPropertyRes ("EinheitAnzeigen", Order=10, Condition="ShowSegmentLabels")]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool ShowSegmentLabelUnit
        {
            get 
            {
                return Scale.ShowSegmentLabelUnit;
            }
            set 
            {
                Scale.ShowSegmentLabelUnit = value;
			}
		}

        /// <summary>
        /// The header content choice passes through unchanged to the Scale and is shown through
        /// ScaleLabellingOptionsConverter.
        /// </summary>
        [CategoryUeberschrift]
        [LTPropertyRes ("Inhalt", Order=10)]
        [TypeConverter(typeof(ScaleLabellingOptionsConverter))]
        public ScaleLabellingOptions ScaleLabellingOptions
        {
            get 
            {
                return Scale.ScaleLabellingOptions;
            }
            set 
            {
                Scale.ScaleLabellingOptions = value;
			}
		}

        [CategoryUeberschrift]
        [LTPropertyRes ("Schriftart", Order=11)]
        [Editor (typeof (FontEditor), typeof (LTTypeEditor))]
        [TypeConverter(typeof(FontTypeConverter))]
        public Drawing.Font HeaderFont
        {
            get 
            {
                // Uses the same conversion pair as the segment label font, applied to the header
                // font.
                return Scale.FontHeader.GetCoordsFontInPoints(Scale);
            }
            set 
            {
                Scale.FontHeader = value.GetPointFontInCoords(Scale);
			}
		}

        [CategoryUeberschrift]
        [LTPropertyRes ("Schriftfarbe", Order=12)]
        [Editor (typeof (ColorDropDownEditor), typeof (LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public Drawing.Color HeaderFontColor
        {
            get 
            {
                return Scale.ColorHeader;
            }
            set 
            {
                Scale.ColorHeader = value;
			}
		}
    }
}
