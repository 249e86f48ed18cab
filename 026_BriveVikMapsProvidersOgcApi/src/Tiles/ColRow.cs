using System.Diagnostics;

namespace BriveVik.Maps.Providers.OgcApi.Tiles
{
   /// <summary>
   /// Tile position.
   /// </summary>
   [DebuggerDisplay("Col = {Col}, Row = {Row}")]
   public struct ColRow
   {
      /// <summary>
      /// Column.
      /// </summary>
      public int Col;
      /// <summary>
      /// Row.
      /// </summary>
      public int Row;
      /// <summary>
      /// ctor.
      /// </summary>
      public ColRow(int col, int row)
      {
         // Stores column and row exactly as given; there is no range check.
         Col = col;
         Row = row;
      }
   }
}
