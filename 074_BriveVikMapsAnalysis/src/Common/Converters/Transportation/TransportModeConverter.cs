/*
 * Offers transport modes as strings with localized display texts for five fixed modes. When the
 * edited object, or the component nested behind the property, supplies allowed transportation, the
 * standard values become the distinct modes from that list instead. Strings are matched regardless
 * of case, and the list is not exclusive, so values outside it still count as valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.Common.Converters.Transportation;

public class TransportModeConverter : KlartextTypeConverter {
    public static TransportModeConverter Instance { get; private set; } = new TransportModeConverter();

    public TransportModeConverter()
        : base(new object[] { "Car",
                              "Bicycle",
                              "Pedestrian",
                              "Truck",
                              "Publictransport"},
              new string[] { Common_Converters_Resources.TransportModes_Car,
                             Common_Converters_Resources.TransportModes_Bicyle,
                             Common_Converters_Resources.TransportModes_Pedestrian,
                             Common_Converters_Resources.TransportModes_Truck,
                             Common_Converters_Resources.TransportModes_PublicTransport}) {
    }

    public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context) {
        // nicht nur die Erreichbarkeitswerte verwenden. Aktuell gibt es dort
        // auch BusinessCar und Moped. Das sind aber Restriktionen und keine
        // Verkehrsmittel.
        return false;
    }

    /// <summary>
    /// Two strings match regardless of case, e.g. "car" matches "Car"; every other pair goes to the
    /// base comparison.
    /// </summary>
    protected override bool CompareObjects(object objStandardValue, object objValue) {
        if (objStandardValue is string && objValue is string) {
            return StringComparer.OrdinalIgnoreCase.Compare(objStandardValue, objValue) == 0;
        } else {
            return base.CompareObjects(objStandardValue, objValue);
        }
    }

    public override StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context) {
        IAllowedTransportation allowedTransportation = null;

        // The provider is looked for first on the instance, then on the component nested behind a
        // NestedLtPropertySpecPropertyDescriptor; with neither, or a null list, the five fixed
        // modes are offered.
        if (context?.Instance is IAllowedTransportation at) {
            allowedTransportation = at;
        } else if (context?.PropertyDescriptor is NestedLtPropertySpecPropertyDescriptor na) {
            if (na.NestedComponent is IAllowedTransportation nat) {
                allowedTransportation = nat;
            }
        }

        if (allowedTransportation != null) {
            if (allowedTransportation.GetAllowedTransportation() is IEnumerable<Maps.Services.SupportedTransportation> transportation) {
                // Modes differing only in case collapse to the first spelling seen, e.g. "Car" and
                // "CAR" give one entry; the offered values are the list's own strings, not the
                // fixed five.
                var distinctModes = transportation.Select(_cmb => _cmb.TransportMode).
                    Distinct((IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase).ToHashSet();

                return new StandardValuesCollection(
                    distinctModes.ToArray());
            }
        }
        return base.GetStandardValues(context);
    }
}
