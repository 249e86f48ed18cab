/*
 * Collapses the alignments of a layer's area-text elements that share one display value into a
 * single editable value, and writes one value back to all of them.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.MELRANIA.Layer;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects.Helper
{
	internal static class MultiStringAlignments
	{
		public static StringAlignmentExt GetForTextdarstellungByAreatexts(MelraniaAreatextLayer eb, ushort td)
		{
			if(eb.Elements.Count == 0) return StringAlignmentExt.Undefined;
			MelraniaAreatextElement et = null;
			StringAlignmentExt dax = StringAlignmentExt.Undefined;
			for(uint indx=0;indx<eb.Elements.Count;indx++)
			{
				et = eb.Elements[indx] as MelraniaAreatextElement;
				if(et.Darstellung == td)
				{
					// Undefined comes back both when no element matches and when two matching
					// elements differ: Near, Near gives Near, but Near, Far gives Undefined.
					if(dax == StringAlignmentExt.Undefined)
						dax = (StringAlignmentExt)et.Alignment;
					if(dax != (StringAlignmentExt)et.Alignment)
						return StringAlignmentExt.Undefined;
				}
			}
			return dax;
		}

		public static void SetForTextdarstellungByAreatexts(MelraniaAreatextLayer eb, ushort td, StringAlignmentExt sax)
		{
			// Undefined stands for mixed values, so nothing is written.
			if(sax == StringAlignmentExt.Undefined)
				return;
			StringAlignment sa = (StringAlignment)sax;
			foreach (MelraniaAreatextElement et in eb.Elements)
			{
				if(et.Darstellung == td)
					et.Alignment = sa;
			}
		}
	}
}
