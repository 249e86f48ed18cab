/*
 * Tests type converters and editors used in property grids and tables: degree angles both ways, an
 * RGB colour row, brush type flags, the percent slider, an editor attribute and the projection
 * display name. The degree tests switch the static DegreeFormatter.UseDecimalDegree and restore it
 * in finally blocks, because that flag is global and would otherwise leak into later tests.
 */
using System;
using System.Globalization;
using BriveVik.Common.Interfaces;
using BriveVik.Common.TypeConverter;
using Xunit;

namespace Easymap.Tests.Common
{
    public class TypeConverterTests
    {
        [Fact]
        public void DegreeConverterFormatsAndParsesAngles()
        {
            var converter = new DegreeFloatConverter();
            // Keeps the global setting so the finally block can put it back.
            bool decimalDegree = DegreeFormatter.UseDecimalDegree;
            try
            {
                DegreeFormatter.UseDecimalDegree = false;
                string text = (string)converter.ConvertTo(null, CultureInfo.InvariantCulture, 9.5f, typeof(string));
                Assert.Contains("°", text);
                // Round trip through the text form: 9.5 must come back equal to within three
                // decimal places.
                Assert.Equal(9.5f, (float)converter.ConvertFrom(null, CultureInfo.InvariantCulture, text), 3);

                DegreeFormatter.UseDecimalDegree = true;
                Assert.EndsWith("°", (string)converter.ConvertTo(null, CultureInfo.InvariantCulture, 12.25, typeof(string)));

                // DBNull converts to 0 as a float.
                Assert.Equal(0f, converter.ConvertFrom(null, CultureInfo.InvariantCulture, DBNull.Value));
            }
            finally
            {
                DegreeFormatter.UseDecimalDegree = decimalDegree;
            }
        }

        [Fact]
        public void ColorRowReadsAColourTypedAsNumbers()
        {
            var converter = new ColorRGBTypeConverter();
            // The colour text comes from the drawing library's own ColorConverter, and the row
            // converter must read that text back.
            string text = new BriveVik.Drawing.ColorConverter().ConvertToString(BriveVik.Drawing.Color.FromArgb(10, 20, 200));
            var color = (BriveVik.Drawing.Color)converter.ConvertFrom(null, CultureInfo.CurrentCulture, text);
            // The colour made from three components is expected to be opaque, with A equal to 255.
            Assert.Equal(new[] { 255, 10, 20, 200 }, new int[] { color.A, color.R, color.G, color.B });
            Assert.ThrowsAny<Exception>(() => converter.ConvertFrom(null, CultureInfo.CurrentCulture, "keine Farbe"));
        }

        [Fact]
        public void APathGradientBrushIsMatchedByThePathGradientFlag()
        {
            var brush = new BriveVik.Drawing.Drawing2D.PathGradientBrush(new[] { new BriveVik.Drawing.PointF(0, 0), new BriveVik.Drawing.PointF(10, 0), new BriveVik.Drawing.PointF(0, 10) });
            // A path gradient brush matches its own flag but not the general GradientBrush flag.
            Assert.True(BriveVik.Common.Graphics.BrushTypesHelper.Matches(brush, BriveVik.Common.Graphics.BrushTypes.PathGradientBrush));
            Assert.False(BriveVik.Common.Graphics.BrushTypesHelper.Matches(brush, BriveVik.Common.Graphics.BrushTypes.GradientBrush));
        }

        [Fact]
        public void DegreeConverterCarriesSecondsThatRoundToSixty()
        {
            var converter = new DegreeFloatConverter();
            bool decimalDegree = DegreeFormatter.UseDecimalDegree;
            try
            {
                DegreeFormatter.UseDecimalDegree = false;
                // 9.99999° is 9°59' plus about 59.96", which rounds to 60". The 60 seconds must
                // carry over into the minutes and the minutes into the degrees, giving +10°00'00"
                // rather than 9°59'60".
                Assert.Equal("+10°00'00\"", (string)converter.ConvertTo(null, CultureInfo.InvariantCulture, 9.99999f, typeof(string)));
            }
            finally
            {
                DegreeFormatter.UseDecimalDegree = decimalDegree;
            }
        }

        [Fact]
        public void DegreeConverterReadsANegativeAngleBack()
        {
            var converter = new DegreeFloatConverter();
            bool decimalDegree = DegreeFormatter.UseDecimalDegree;
            try
            {
                DegreeFormatter.UseDecimalDegree = false;
                // The sign must survive the round trip from text, so -47.5 comes back as -47.5 and
                // not as +47.5.
                string text = (string)converter.ConvertTo(null, CultureInfo.InvariantCulture, -47.5f, typeof(string));
                Assert.Equal(-47.5f, (float)converter.ConvertFrom(null, CultureInfo.InvariantCulture, text), 3);
            }
            finally
            {
                DegreeFormatter.UseDecimalDegree = decimalDegree;
            }
        }

        [Fact]
        public void APercentOpenedInItsSliderAndClosedUntouchedKeepsItsValue()
        {
            // 0.333 shows as 33 in the slider; closing it without a move must not round the value to 0.33.
            object edited = new BriveVik.Common.Controls.TypeEditors.PercentEditorWinforms().EditValue(null, new DropDownService(), 0.333f);
            // The slider holds whole percents, so an unmoved slider must hand back the float it
            // was given, not 33 divided by 100.
            Assert.Equal(0.333f, (float)edited);
        }

        [Fact]
        public void AnEditorTypeMarkedForAdditionalTextOutputRequiresIt()
        {
            // The bar editor of a table cell asks for the value as text beside its bar.
            Assert.True(BriveVik.Common.Controls.TypeEditors.Attributes.AdditionalTextOutputRequiredAttribute.IsAdditionalTextOutputRequired(
                typeof(BriveVik.Easymap.Controls.WindowlessComponents.TableElementInternals.BalkenWithDataTypeEditor)));
        }

        [Fact]
        public void AMapInTransverseMercatorAtThreeDegreesEastShowsAsUtmZone31()
        {
            // The map's projection in the property grid: zone 31's own parameters name that zone, not a new "Aktuell" entry.
            var zone31 = BriveVik.Projection.SpatialReference.FromStringAutodetectFormat("+proj=tmerc +lat_0=0 +lon_0=3 +k=0.9996 +x_0=500000 +y_0=0 +datum=WGS84 +units=m +no_defs");
            Assert.Equal("UTM Zone 31", new BriveVik.WindowlessComponents.Special.TypeConverter.DisplayProjectionTypeConverter().ConvertToString(zone31));
        }

        // The property grid's drop-down, closed at once as by a click outside it.
        class DropDownService : IServiceProvider, System.Windows.Forms.Design.IWindowsFormsEditorService
        {
            /// <summary>
            /// Answers every service request with itself, so the editor finds the
            /// IWindowsFormsEditorService it asks for.
            /// </summary>
            public object GetService(Type serviceType) => this;
            public void CloseDropDown() { }
            /// <summary>
            /// Returns at once without showing the control, as if the user had clicked outside the
            /// drop-down.
            /// </summary>
            public void DropDownControl(System.Windows.Forms.Control control) { }
            public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form dialog) => System.Windows.Forms.DialogResult.Cancel;
        }
    }
}
