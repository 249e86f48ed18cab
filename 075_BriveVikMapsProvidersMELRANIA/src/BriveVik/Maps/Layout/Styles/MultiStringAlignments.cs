/*
 * Reads and writes the alignment of the area-text elements in a layer that share one text display
 * ID. The getter returns the alignment they all have in common. It returns Undefined for an empty
 * layer, when no element matches, or when matching elements differ. The setter writes one
 * alignment to every matching element.
 */
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    static class MultiStringAlignments
    {
        public static StringAlignmentExt GetForTextdarstellungByAreatexts(MelraniaAreatextLayer eb, ushort td)
        {
            if (eb.Elements.Count == 0)
                return StringAlignmentExt.Undefined;

            MelraniaAreatextElement ebt = null;
            StringAlignmentExt sax = StringAlignmentExt.Undefined;
            for (uint i = 0; i < eb.Elements.Count; i++)
            {
                ebt = (MelraniaAreatextElement)eb.Elements[i];
                if (ebt.Darstellung == td)
                {

                    // The first matching element fixes the expected value, and any later mismatch
                    // ends the scan. For example, Left then Left gives Left, while Left then Right
                    // returns Undefined at the second element.
                    if (sax == StringAlignmentExt.Undefined)
                    {
                        sax = (StringAlignmentExt)ebt.Alignment;
                    }
                    if (sax != (StringAlignmentExt)ebt.Alignment)
                        return StringAlignmentExt.Undefined;    // unterschiedlich!
                }
            }
            return sax;
        }
        public static void SetForTextdarstellungByAreatexts(MelraniaAreatextLayer eb, ushort td, StringAlignmentExt sax)
        {
            // Undefined is the getter's "mixed or none" answer, so writing it back leaves every
            // element as it is.
            if (sax == StringAlignmentExt.Undefined)
                return;
            StringAlignment sa = (StringAlignment)sax;

            foreach (MelraniaAreatextElement ebt in eb.Elements)
            {
                if (ebt.Darstellung == td)
                {
                    ebt.Alignment = sa; // change the 'current' Element
                }
            }
        }

    }

}
