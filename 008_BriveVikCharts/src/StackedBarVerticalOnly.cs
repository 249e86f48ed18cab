/*
 * Fixes the stacked bar chart to vertical orientation. The constructor writes the orientation once
 * through the base property, and the overridden setter ignores every later value. A static
 * constructor registers the type icon, and GetSegmentName returns the singular or plural column
 * label.
 */
using System.Drawing;

using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Classify;

using BriveVik.Data.Aggregation;
using BriveVik.Charts.Internal;
using BriveVik.Common.Reflection;
using BriveVik.Common.TypeConverter;

using BriveVik.Drawing;


namespace BriveVik.Charts
{
    [DefaultResourceClass(typeof(BriveVik.Charts.Charts))]
    public class StackedBarVerticalOnly : StackedBar
    {
        #region Overrides

        public static new string GetTypeIconXamlDef()
        {
            return BriveVik.Charts.Charts.SaeulendiagrammeGestapeltXaml;
        }

        public static IImage GetTypeIcon(IconProviderArgs args)
        {
            return XamlImageCache.Instance.GetBitmap(typeof(StackedBarVerticalOnly).FullName, GetTypeIconXamlDef(), args.Size, args.BackColor);
        }

        static StackedBarVerticalOnly()
        {
            // The registration runs when the type is first initialised.
            TypeIconProviders.Register(typeof(StackedBarVerticalOnly), a => GetTypeIcon(a));
        }

        public static new string Caption { get { return Charts.SaeulendiagrammeGestapelt; } }

        #endregion


        public StackedBarVerticalOnly()
        {
            AllowUserChangeOrientation = false;
            // This must bypass the override, because its setter discards every value.
            base.Orientation = BriveVik.Charts.Orientation.Vertical;
        }

        public override Orientation Orientation
        {
            get
            {
                return base.Orientation;
            }
            // Any assignment, including Vertical itself, is dropped without error.
            set
            {
                //Breitenberechnung wird zu aufwändig
                //Orientation nicht änderbar
            }
        }

        public override string GetSegmentName(SegmentNameArgs sa)
        {
            // Any argument other than Plural yields the singular name.
            if (sa == SegmentNameArgs.Plural)
            {
                return Charts.Saeulen;
            }
            else
            {
                return Charts.Saeule;
            }
        }
    }
}
