/*
 * Restricts the stacked bar chart to horizontal layouts. The constructor sets horizontal
 * orientation with user changes disabled. The Orientation setter drops Vertical and GrowDown and
 * passes any other value on to the base class. A static constructor registers the type's icon
 * provider when the type is first initialised.
 */
using System.ComponentModel;

using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Reflection;
using BriveVik.Common.TypeConverter;

using BriveVik.Drawing;

namespace BriveVik.Charts
{
    [DefaultResourceClass(typeof(BriveVik.Charts.Charts))]
    public class StackedBarHorizontalOnly : StackedBar
    {
        #region Overrides

        public static new string GetTypeIconXamlDef()
        {
            return BriveVik.Charts.Charts.BalkendiagrammeGestapeltXaml;
        }

        public static IImage GetTypeIcon(IconProviderArgs args)
        {
            return XamlImageCache.Instance.GetBitmap(typeof(StackedBarHorizontalOnly).FullName, GetTypeIconXamlDef(), args.Size, args.BackColor);
        }

        static StackedBarHorizontalOnly()
        {
            TypeIconProviders.Register(typeof(StackedBarHorizontalOnly), a => GetTypeIcon(a));
        }


        public static new string Caption { get { return Charts.BalkendiagrammeGestapelt; } }

        #endregion


        public StackedBarHorizontalOnly()
        {
            AllowUserChangeOrientation = false;
            // This is set through base.Orientation, so the value bypasses the override's filter
            // below.
            base.Orientation = BriveVik.Charts.Orientation.Horizontal;
        }



        /// <summary>
        /// Property für Designcontainer
        /// </summary>
        [CategoryRes("Darstellung", 4)]
        [LTPropertyRes("Richtung", Order = 4)]
        [TypeConverter(typeof(OrientationHorizontalOnlyConverter))]
        public override Orientation Orientation
        {
            get { return base.Orientation; }
            set
            {
                // Vertical and GrowDown are discarded silently: the current orientation stays
                // unchanged and no exception is raised.
                if (value == Orientation.Vertical || value == Orientation.GrowDown)
                {
                    //Nur waagerecht zugelässig
                }
                else
                {
                    // Any other orientation value is stored unchanged in the base class.
                    base.Orientation = value;
                }
            }
        }
    }
}
