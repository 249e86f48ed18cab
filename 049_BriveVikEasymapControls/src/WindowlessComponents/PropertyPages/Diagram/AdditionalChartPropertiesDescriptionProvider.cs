/*
 * Adds a chart's own properties to the property-grid view of an
 * AnalysisBoundDiagramComponentSurrogates instance. Register installs the provider for a type.
 * GetTypeDescriptor then wraps the base provider's descriptor in the nested descriptor. Its
 * GetProperties takes the base property list, finds the surrogate that owns it and appends a
 * VirtualPropertyDescriptor for each property of the diagram's MultiChart that the diagram
 * persists.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram
{
    public class AdditionalChartPropertiesDescriptionProvider : LtPropertySpecTypeDescriptionProvider
    {
        public AdditionalChartPropertiesDescriptionProvider(System.Type t) : base(t)
        {
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return new AdditionalChartPropertiesTypeDescriptor(this, _baseProvider.GetTypeDescriptor(objectType, instance), objectType);
        }

        /// <summary>
        /// "new" hides the base class's static Register, so calling it on this class installs this
        /// provider; TypeDescriptor.AddProvider puts the newest provider for t ahead of earlier
        /// ones.
        /// </summary>
        new public static void Register(Type t)
        {          
            TypeDescriptor.AddProvider(new AdditionalChartPropertiesDescriptionProvider(t), t);
        }

        protected class AdditionalChartPropertiesTypeDescriptor : LtPropertySpecTypeDescriptor
        {
            public AdditionalChartPropertiesTypeDescriptor(AdditionalChartPropertiesDescriptionProvider provider, ICustomTypeDescriptor descriptor, Type objectType)
                : base(provider, descriptor, objectType)
            {
            }

            /// <summary>
            /// The owner is taken from the first base descriptor. An empty list or a throwing
            /// lookup gives a null owner, and the base list comes back unchanged.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection pdc = base.GetProperties(attributes);

                object owner = null;
                if (pdc.Count > 0)
                {
                    try
                    {
                        owner = GetPropertyOwner(pdc[0]);
                    }
                    catch
                    {
                        owner = null;
                    }
                }

                AnalysisBoundDiagramComponentSurrogates surrogate = owner as AnalysisBoundDiagramComponentSurrogates;
                if (surrogate == null)
                {
                    return pdc;
                }
                
                // If the surrogate has no diagram, or the diagram has no chart, only the
                // surrogate's own properties are shown.
                var mychart = surrogate?.Diagramm?.MultiChart;
                if(mychart == null)
                {
                    return pdc;
                }                

                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(mychart))
                {
                    // Only chart properties whose names the diagram reports as persisted are
                    // added. For example, with three chart properties of which one is persisted,
                    // the list grows by one. Each added descriptor reads and writes mychart, not
                    // the surrogate.
                    if (surrogate.Diagramm.PersistProperty(pd.Name))
                    {
                        var newPd = new VirtualPropertyDescriptor(mychart, pd);
                        pdc.Add(newPd);
                    }
                }                

                return pdc;
            }
        }
    }
}
