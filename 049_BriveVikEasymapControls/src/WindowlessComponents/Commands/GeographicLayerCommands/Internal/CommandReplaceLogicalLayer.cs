using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using BriveVik.Drawing.Design;
using System.Globalization;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using Use = BriveVik;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands.Internal
{
    /// <summary>
    /// Vergleichsklasse für ILogicalLayer. Zwei Instanzen sind verschieden, wenn sich der PhysicalLayer unterscheidet.
    /// </summary>
    public class LogicalLayerPhysicalComparer : IEqualityComparer<ILogicalLayer>, IEqualityComparer
    {
        public int GetHashCode(ILogicalLayer obj)
        {
            // Null gives hash 0, but a non-null layer whose PhysicalLayer is null throws here.
            if(obj != null)
                return obj.PhysicalLayer.GetHashCode();
            return 0;
        }

        public bool Equals(ILogicalLayer x, ILogicalLayer y)
        {
            // Two layers count as equal when their physical layers are equal, whatever their
            // logical wrappers are; this lets the current value be found among the standard
            // values. A null argument equals only another null.
            if (x == null || y == null)
                return ReferenceEquals(x, y);
            return Object.Equals(x.PhysicalLayer, y.PhysicalLayer);
        }

        bool IEqualityComparer.Equals(object x, object y)
        {
            // A non-ILogicalLayer object becomes null under as, and is then compared as null in Equals.
            return Equals(x as ILogicalLayer, y as ILogicalLayer);
        }

        int IEqualityComparer.GetHashCode(object obj)
        {
            return GetHashCode(obj as ILogicalLayer);
        }

        public static LogicalLayerPhysicalComparer Instance { get; private set; } = new LogicalLayerPhysicalComparer();
    }

    /// <summary>
    /// TypeConverter für die Zuweisung eines logischen Karten-Layers.
    /// </summary>
    class ReplaceLogicalLayerTypeConverter : Use.Common.TypeConverter.UITypeDescriptorConverter
    {
        public ReplaceLogicalLayerTypeConverter()
        {
            Descriptor = Maps.Providers.Browsing.UIDescriptor.LayerUIDescriptor.Default;
            // The physical comparer makes the current value match a freshly listed standard value
            // that wraps the same physical source.
            EqualityComparer = LogicalLayerPhysicalComparer.Instance;
        }

        private CommandReplaceLogicalLayer GetReplaceLogicalLayerCommand(ITypeDescriptorContext context)
        {
            // A general surrogate is tried first; the compound-layer surrogate falls back to its
            // main child, so the compound caption page offers the main child's choices.
            var wc = ((context?.Instance as GenericSurrogate)?.WindowlessComponent);

            if (wc == null)
            {
                // Abfrage des ReplaceLogicalLayerCommand über den merkwürdigen Umweg über das CompoundLayer für die Beschriftung der Kartengrundlage
                var value = (context?.Instance as CompoundLayerSurrogateAllgemein);
                if (value != null)
                    wc = value.CompoundLayer?.MainChild;
            }

            if (wc != null)
            {
                return CommandReplaceLogicalLayer.Find(wc);
            }

            return null;
        }

        /// <summary>
        /// Ermittelt die von der Host-Eigenschaft unterstützten Werte.
        /// </summary>
        /// <param name="context">Gibt den Filterkontext an.</param>
        protected override IEnumerable<object> InternalGetStandardValues(ITypeDescriptorContext context)
        {
            var command = GetReplaceLogicalLayerCommand(context);

            if (command == null)
            {
                // With no command there is nothing to offer, so an empty list is returned rather
                // than null.
                return new object[0];
            }

            return command.LogicalLayers;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only non-null values go through the display string; null and non-string targets are
            // left to the base converter.
            if((destinationType == typeof(string)) && (value != null))
            {
                return GetDisplayableString(value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// TypeEditor für die Zuweisung des logischen Karten-Layers.
    /// </summary>
    class ReplaceLogicalLayerTypeEditor : Use.Common.Controls.TypeEditors.LTComponentTypeEditor
    {
        public override void PaintValue(PaintValueEventArgs e)
        {
            var mapLayer = e.Value as ILogicalLayer;
            // Nothing is painted for a value that is not a logical layer.
            if (mapLayer == null)
            {
                return;
            }

            // The layer is wrapped so the component editor can paint it like any other component.
            base.PaintValue(new PaintValueEventArgs(e.Context, new Maps.Providers.Components.LogicalLayerComponentWrapper(mapLayer), e.Graphics, e.Bounds));
        }
    }
}
