namespace BriveVik.Maps.Layout.Styles.Special
{
   /// <summary/>
   public class BrushVorlageEditor : BriveVik.Common.TypeEditors.BrushEditor
   {
      /// <summary/>
      public BrushVorlageEditor()
      {
      }
   }
}
