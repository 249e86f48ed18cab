using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using System;
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Type description provider that adds the persisted properties of the multi chart behind an
    /// analysis-bound diagram to the regular property list.
    /// </summary>
    public class AdditionalChartPropertiesDescriptionProvider : LtPropertySpecTypeDescriptionProvider
    {
        /// <summary>
        /// ctor
        /// </summary>
        public AdditionalChartPropertiesDescriptionProvider(Type t) : base(t)
        {
        }

        /// <summary>
        /// the basic mechanism is deactivated here, returns a regular LtPropertySpecTypeDescriptionProvider.LtPropertySpecTypeDescriptor descriptor
        /// </summary>
        /// <param name="objectType">type of the IWindowsComponentSurrogate instance</param>
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // Wraps the base descriptor so that GetProperties can append the extra chart
            // properties.
            return new AdditionalChartPropertiesTypeDescriptor(this, _baseProvider.GetTypeDescriptor(objectType, instance), objectType);
        }

        public static void Register(Type t)
        {
            // Registers per type, so each surrogate type that wants the extra properties has to
            // call this once.
            TypeDescriptor.AddProvider(new AdditionalChartPropertiesDescriptionProvider(t), t);
        }

        /// <summary>
        /// this implementation always returns an LtPropertySpecTypeDescriptor, 
        /// no matter if a XML description for the give type exists
        /// </summary>
        protected class AdditionalChartPropertiesTypeDescriptor : LtPropertySpecTypeDescriptor
        {
            /// <summary>
            /// ctor
            /// </summary>
            /// <param name="provider">the LtPropertySpecTypeDescriptionProvider the manages the instances of LtPropertySpecTypeDescriptor</param>
            /// <param name="descriptor">the internal descriptor</param>
            public AdditionalChartPropertiesTypeDescriptor(AdditionalChartPropertiesDescriptionProvider provider, ICustomTypeDescriptor descriptor, Type objectType) : base(provider, descriptor, objectType)
            {
            }

            /// <summary>
            /// The owner is taken from the first regular property, so an empty list or a failing
            /// lookup returns the regular properties unchanged.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {

                //all regular properties
                PropertyDescriptorCollection regularProperties = base.GetProperties(attributes);

                object propertyOwner = null;

                if (regularProperties.Count > 0)
                {
                    try
                    {
                        propertyOwner = GetPropertyOwner(regularProperties[0]);
                    }
                    catch
                    {
                        propertyOwner = null;
                    }
                }

                // we can do this, because base.GetProperties(attributes) musst have been build with GetProperties()

                if (!(propertyOwner is AnalysisBoundDiagramComponentSurrogates surrogate))
                {
                    return regularProperties;
                }

                // A diagram without a multi chart has no extra properties to add.
                var mc = surrogate?.Diagramm?.MultiChart;
                if (mc is null)
                {
                    return regularProperties;
                }

                var cps = TypeDescriptor.GetProperties(mc);

                //Add the additional properties
                foreach (PropertyDescriptor pd in cps)
                {
                    // Only properties that the diagram persists are listed, so the grid never
                    // edits chart state that would not be saved.
                    if (surrogate.Diagramm.PersistProperty(pd.Name))
                    {
                        // The virtual descriptor reads and writes on the chart itself, not on the
                        // surrogate.
                        VirtualPropertyDescriptor spy = new VirtualPropertyDescriptor(mc, pd);
                        regularProperties.Add(spy);
                    }
                }

                return regularProperties;
            }

        }
    }
}
