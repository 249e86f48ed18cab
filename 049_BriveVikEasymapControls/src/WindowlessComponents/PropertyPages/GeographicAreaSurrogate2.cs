/*
 * Exposes a geographic area's fill, border, shadow, lat/lon grid and clipping mode as
 * property-grid rows, with every setter writing straight to the area and keeping no pending state.
 * Border and shadow are pens, so each color or width edit replaces the whole Pen and carries over
 * the other component. Widths are stored in coordinate units but shown in points, converted
 * through LayoutMetricHelper relative to the area's parent. The grid rows are conditional: the
 * distance row depends on both CanDrawLatLonGrid and DrawLatLonGrid.
 */
using System;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.TypeConverter;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages {
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    [System.ComponentModel.ToolboxItem(false)]
    public class GeographicAreaSurrogate2 : IWindowlessComponentSurrogate {
        static GeographicAreaSurrogate2() {
            // Registers the type once, before any instance exists, so its attributes are available
            // when the grid first describes it.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(GeographicAreaSurrogate2));
        }

        public GeographicAreaSurrogate2(BriveVik.WindowlessComponents.Special.Predefined.GeographicArea ga) {
            m_ga = ga;
        }

        private BriveVik.WindowlessComponents.Special.Predefined.GeographicArea m_ga;

        [CategoryHintergrund]
        [LTPropertyResAttribute("Fuellung", Order = 10)]
        [System.ComponentModel.Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(BrushRGBTypeConverter))]
        public virtual Brush Fill {
            get { return m_ga.Fill; }
            set { m_ga.Fill = value; }
        }

        [CategoryRahmen]
        [LTPropertyResAttribute("Farbe", Order = 11)]
        [System.ComponentModel.Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual Color BorderColor {
            get { return m_ga.Border.Color; }
            // A new Pen is created with the old width, so changing the color leaves the width
            // untouched.
            set { m_ga.Border = new Pen(value, m_ga.Border.Width); }
        }

        [CategoryRahmen]
        [LTPropertyResAttribute("Breite", Order = 12)]
        [System.ComponentModel.TypeConverter(typeof(SizeFloatConverterPt0AsHaarlinie))]
        [System.ComponentModel.Editor(typeof(LineWidthEditorPt0AsHaarlinie), typeof(LTTypeEditor))]
        public virtual float BorderWidth {
            // The stored width is in coordinate units. The getter converts it to points using the
            // parent's metrics, so the shown value depends on the parent.
            get { return LayoutMetricHelper.GetCoordsDistanceInPoints(m_ga.Border.Width, m_ga.Parent); }
            set {
                // Negative widths are rejected before any conversion, while zero passes through.
                if(value < 0.0f) {
                    throw new ArgumentOutOfRangeException();
                }
                // Keeps the current color and converts the entered point value back to coordinate
                // units.
                m_ga.Border = new Pen(m_ga.Border.Color, LayoutMetricHelper.GetPointDistanceInCoords(value, m_ga.Parent));
            }
        }

        public bool CanDrawLatLonGrid {
            // Used as the condition for the grid toggle row and within ShowGridDistance.
            get { return m_ga.CanDrawLatLonGrid; }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid re-read every row after this toggle changes, so the
        /// distance row can appear or disappear.
        /// </summary>
        [CategoryLaengenUndBreitengradnetz]
        [LTPropertyResAttribute("GitternetzAnzeigen", Condition = "CanDrawLatLonGrid", Order = 21)]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool DrawLatLonGrid {
            get { return m_ga.DrawLatLonGrid; }
            set { m_ga.DrawLatLonGrid = value; }
        }

        private bool ShowGridDistance {
            // The distance row is visible only when a grid can be drawn and is switched on.
            get { return CanDrawLatLonGrid && DrawLatLonGrid; }
        }

        [CategoryLaengenUndBreitengradnetz]
        [LTPropertyResAttribute("GitterabstandInGrad", Condition = "ShowGridDistance", Order = 22)]
        public float LatLonGridDistance {
            get { return m_ga.LatLonGridDistance; }
            set { m_ga.LatLonGridDistance = value; }
        }

        [CategoryRahmen]
        [LTPropertyResAttribute("Schattenfarbe", Order = 31)]
        [System.ComponentModel.Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual Color ShadowColor {
            get { return m_ga.Shadow.Color; }
            // Same pattern as the border color: only the color changes, and the shadow width is
            // kept.
            set { m_ga.Shadow = new Pen(value, m_ga.Shadow.Width); }
        }

        [CategoryRahmen]
        [LTPropertyResAttribute("Schattenabstand", Order = 32)]
        [System.ComponentModel.TypeConverter(typeof(SizeFloatConverterPt))]
        [System.ComponentModel.Editor(typeof(LineWidthEditorPt), typeof(LTTypeEditor))]
        public virtual float ShadowWidth {
            get { return LayoutMetricHelper.GetCoordsDistanceInPoints(m_ga.Shadow.Width, m_ga.Parent); }
            set {
                // The same rule as the border width applies: negative values throw, and zero is
                // accepted.
                if(value < 0.0f) {
                    throw new ArgumentOutOfRangeException();
                }
                // Keeps the shadow color and stores the width in coordinate units relative to the
                // parent.
                m_ga.Shadow = new Pen(m_ga.Shadow.Color, LayoutMetricHelper.GetPointDistanceInCoords(value, m_ga.Parent));
            }
        }

        [CategoryInseldarstellung]
        [LTPropertyResAttribute("FuerObjekteBeruecksichtigen")]
        [System.ComponentModel.TypeConverter(typeof(GeographicArea.ClipNoncartographicChildModesConverter))]
        public GeographicArea.ClipNoncartographicChildModes ClipNoncartographicChilds {
            get { return m_ga.ClipNoncartographicChildMode; }
            set { m_ga.ClipNoncartographicChildMode = value; }
        }

        #region IWindowlessComponentSurrogate Members

        public WindowlessComponent GetWindowlessComponent() {
            // Returns the wrapped area itself, the same instance that every setter here modifies.
            return m_ga;
        }

        #endregion
    }
}
