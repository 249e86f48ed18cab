/*
 * Decides whether two coupling definitions describe the same coupling by comparing their
 * properties. Match-quality provider, State and Tag are left out, and the sample structure is
 * compared by layer.
 */
using System;
using System.ComponentModel;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Common.Comparison;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Controls.Kopplung
{
    public class KopplungDefinitionEqualityComparer : PropertyComparer<IStructuralKopplungDefinition>
    {
        public static KopplungDefinitionEqualityComparer Instance { get; private set; } = new KopplungDefinitionEqualityComparer();

        protected override bool UseProperty(PropertyDescriptor pd)
        {
            // Excluding these lets the chooser keep its selection when only the state, match
            // quality or tag of a definition changes.
            if (pd.Name == nameof(IStructuralKopplungDefinition.MatchQualitiesProvider)) return false;
            if (pd.Name == nameof(IStructuralKopplungDefinition.State)) return false;
            if (pd.Name == nameof(StructuralKopplungDefinition.Tag)) return false;
            return base.UseProperty(pd);
        }

        protected override bool PropertyEquals(string propertyName, object value1, object value2)
        {
            if (propertyName == nameof(StructuralKopplungDefinition.SampleStructure))
            {
                // Both values are cast before comparing; null passes the cast, a value of another
                // type throws InvalidCastException.
                var a = (IGeographicStructure)value1;
                var b = (IGeographicStructure)value2;
                return BaseLayerComparer.Instance.Equals(a, b);
            }
            return base.PropertyEquals(propertyName, value1, value2);
        }
    }
}
