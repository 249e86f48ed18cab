using System.Collections.Generic;
using System.ComponentModel;

namespace BriveVik.WindowlessComponents.TypeConverter
{
    /// <summary>
    /// Klartext-Konverter für den Bezugspunkt: wie <see cref="AnchorConverter"/>, bietet aber wie
    /// der <see cref="TypeEditor.BezugspunktEditor"/> nur die Eckpunkte an (waagrechter und
    /// senkrechter Anteil).
    /// </summary>
    public class BezugspunktConverter : AnchorConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<Anchor> values = new List<Anchor>();
            foreach (Anchor a in base.GetStandardValues(context))
            {
                if ((a & Anchor.MaskHorizontal) != 0 && (a & Anchor.MaskVertical) != 0)
                    values.Add(a);
            }
            return new StandardValuesCollection(values);
        }
    }
}
