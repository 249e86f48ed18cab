using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.SpecialBrushes;

namespace BriveVik.Maps.Layout.Styles.Special
{
   /// <summary/>
   public class BrushVorlageNoHatchEditor : BrushVorlageEditor
   {
      /// <summary/>
      public BrushVorlageNoHatchEditor()
      {
      }
   }
}
