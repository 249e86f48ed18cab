/*
 * Adapts the simple bar chart to a fixed vertical layout. The constructor sets vertical
 * orientation once through the base property, and after that the overridden Orientation setter
 * ignores every assignment. A static constructor registers the type's icon with the icon provider
 * registry. Two designer properties forward to the inherited NullValue and BarCutMode, and the bar
 * cut mode offers only three modes with vertical-specific labels through a nested converter.
 */
using System.ComponentModel;
using System.Drawing;

using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Reflection;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Charts
{
    [DefaultResourceClass(typeof(BriveVik.Charts.Charts))]
    public class SimpleBarVerticalOnly : SimpleBar
    {
        #region Overrides

        public static new string GetTypeIconXamlDef()
        {
            return BriveVik.Charts.Charts.SaeulendiagrammeXaml;
        }

        public static IImage GetTypeIcon(IconProviderArgs args)
        {
            // The full type name is passed as the cache key, together with the requested size and
            // background colour.
            return XamlImageCache.Instance.GetBitmap(typeof(SimpleBarVerticalOnly).FullName, GetTypeIconXamlDef(), args.Size, args.BackColor);
        }

        static SimpleBarVerticalOnly()
        {
            // The registration happens when the type is first initialised; the lambda just
            // forwards to GetTypeIcon.
            TypeIconProviders.Register(typeof(SimpleBarVerticalOnly), a => GetTypeIcon(a));
        }

        public static new string Caption { get { return Charts.SaeulendiagrammeEinfach; } }

        #endregion


        public SimpleBarVerticalOnly()
        {
            AllowUserChangeOrientation = false;
            // This must go through base.Orientation: the override below discards every value, so
            // assigning Orientation here would have no effect.
            base.Orientation = BriveVik.Charts.Orientation.Vertical;
        }

        /// <summary>
        /// Property für Designcontainer
        /// </summary>
        [CategoryRes("Skalierung", 3)]
        [LTPropertyRes("BasiswertVert", Order=1)]
        public double EditNullValue
        {
            get { return NullValue; }
            set { NullValue = value; }
        }

        /// <summary>
        /// Property für Designcontainer
        /// </summary>
        [CategoryRes("Skalierung", 3)]
        [LTPropertyRes("Anzeige", Order = 2)]
        [TypeConverter(typeof(BarCutModesConverterVertical))]
        public new BarCutModes EditBarCutMode
        {
            get { return BarCutMode; }
            set { BarCutMode = value; }
        }

        public override Orientation Orientation
        {
            get
            {
                return base.Orientation;
            }
            set
            {
                //Breitenberechnung wird zu aufwändig
                //Orientation nicht änderbar
            }
        }

        /// <summary>
        /// Die Bezeichnung für ein Displaysegment.
        /// </summary>
        public override string GetSegmentName(SegmentNameArgs sa)
        {
            if (sa == SegmentNameArgs.Plural)
            {
                return Charts.Saeulen;
            }
            else
            {
                return Charts.Saeule;
            }
        }


        /// <summary>
        /// The two arrays are paired by position, so each cut mode is shown with the string at the
        /// same index; only these three modes are offered.
        /// </summary>
        public class BarCutModesConverterVertical : KlartextTypeConverter
        {
            public BarCutModesConverterVertical()
                : base(new object[] {                 
                    BarCutModes.NoCut,
                    BarCutModes.CutBelowBaseLine,
                    BarCutModes.CutAboveBaseLine,
                },
                new string[] {
                    Charts.BarCutModes_NoCut,
                    Charts.BarCutModes_V_CutBelowBaseLine,
                    Charts.BarCutModes_V_CutAboveBaseLine,
                }
                )
            {
            }
        }

    }
}
