/*
 * Offers the range types Time and Distance as standard values with localized display texts,
 * narrowed to those that the edited object's allowed transportation uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using BriveVik.Common.TypeConverter;
using BriveVik.GeocoderService.Models.Common.Transportation;

namespace BriveVik.Maps.Analysis.Common.Converters.Transportation;

public interface IAllowedTransportation {
    IEnumerable<Maps.Services.SupportedTransportation> GetAllowedTransportation();
}

public class RangeTypeConverter : KlartextTypeConverter {
    public static RangeTypeConverter Instance { get; private set; } = new RangeTypeConverter();

    public RangeTypeConverter()
        : base(new object[] { RangeTypes.Time, RangeTypes.Distance },
              new string[] { Common_Converters_Resources.RangeTypes_Time,
                             Common_Converters_Resources.RangeTypes_Distance}) {
    }

    /// <summary>
    /// When the context's instance implements IAllowedTransportation and returns a list, only base
    /// values that occur as the RangeType of some entry are kept, in base order; e.g. entries with
    /// only Time yield just Time. A null context, another kind of instance or a null list gives the
    /// full base set.
    /// </summary>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
        var allowedTransportation = (context?.Instance as IAllowedTransportation);
        var transportation = allowedTransportation?.GetAllowedTransportation();

        if (transportation != null) {
            // select distinct range types from given transportation
            var selectedValues = transportation.Select(_cmb => _cmb.RangeType).Distinct().ToHashSet();

            return new StandardValuesCollection(
                base.GetStandardValues(context).
                Cast<RangeTypes>().
                Where(_v => selectedValues.Contains(_v)).
                ToArray());
        }
        return base.GetStandardValues(context);
    }
}
