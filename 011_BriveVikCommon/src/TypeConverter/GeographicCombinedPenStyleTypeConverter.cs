/*
 * Limits the pen style choices for a property to the ones its owner supports. The constructor
 * pairs eight styles with localized captions by index. GetStandardValues asks TypeDescriptor for
 * the object that owns the edited property, and if that owner implements
 * IGeographicCombinedPenStyleProvider it keeps only the styles the owner accepts.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace BriveVik.Common.TypeConverter
{
	[ConvertAllways]
	public class GeographicCombinedPenStyleTypeConverter : KlartextTypeConverter
    {
        public GeographicCombinedPenStyleTypeConverter()
			: base(new object[]{GeographicCombinedPenStyle.Solid,GeographicCombinedPenStyle.Dash,
				GeographicCombinedPenStyle.Dot,GeographicCombinedPenStyle.DashDot,
				GeographicCombinedPenStyle.DashDotDot, GeographicCombinedPenStyle.Highway,
                GeographicCombinedPenStyle.Street, GeographicCombinedPenStyle.Railway}
				,new string[]{Resources.GeographicCombinedPenStyleSolid, Resources.GeographicCombinedPenStyleDash, Resources.GeographicCombinedPenStyleDot,
				Resources.GeographicCombinedPenStyleDashDot,Resources.GeographicCombinedPenStyleDashDotDot,
				Resources.GeographicCombinedPenStyleHighway, Resources.GeographicCombinedPenStyleStreet,
                Resources.GeographicCombinedPenStyleRailway})
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // context is used without a null check, so a context with an instance and a property
            // descriptor is required here.
            object vi = TypeDescriptor.GetProvider(context.Instance).GetTypeDescriptor(context.Instance).GetPropertyOwner(context.PropertyDescriptor);
            StandardValuesCollection a = base.GetStandardValues(context);
            var ds = vi as IGeographicCombinedPenStyleProvider;
            // Owners without the provider interface get the full list of eight.
            if (ds == null) return a;
            List<Object> b = new List<Object>();
            foreach (Object q in a)
            {
                // Base order is kept; e.g. an owner that accepts only Solid and Railway yields
                // those two, in that order.
                if (ds.IsStyleSupported((GeographicCombinedPenStyle)q))
                {
                    b.Add(q);
                }
            }
            return new StandardValuesCollection(b);



        }



    }
}
