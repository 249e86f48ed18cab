/*
 * Design-time editor for a symbol matrix chart that adjusts ValuePerSymbol when the data columns
 * change. The adjustment keeps the average sum within the matrix capacity while still showing at
 * least one symbol.
 */
namespace BriveVik.Charts.Winforms
{
   public class SymbolMatrixEditor : BaseOneDimChartEditor
   {
      /// <summary>
      /// Sum of the column-name hashes last seen; rescaling in SegmentDefChanged runs only when the
      /// current names give a different sum.
      /// </summary>
      private int m_nLastDataHash;

      /// <summary>
      /// Adds the hashes, so the same names in any order give the same value.
      /// </summary>
      private static int GetDataHash( string[] dataColumnNames )
      {
         int hashCode = 0;
         for( int i = 0; i < dataColumnNames.Length; i++ )
            hashCode += dataColumnNames[ i ].GetHashCode();
         return hashCode;
      }

      protected override void OnBeforeSetDataColumnNames( string[] newDataColumnNames )
      {
         base.OnBeforeSetDataColumnNames( newDataColumnNames );

         // Recording the hash here means a later SegmentDefChanged with these same names skips
         // rescaling.
         m_nLastDataHash = GetDataHash( newDataColumnNames );
      }

      protected override void SegmentDefChanged()
      {
         base.SegmentDefChanged();

         if( m_sizingProps == null )
            return;

         double mittlereSumme = m_sizingProps.MittlereSumme;
         if( mittlereSumme == 0.0 ) return;

         int hashCode = GetDataHash( DataColumnNames );
         if( hashCode == m_nLastDataHash )
            return;

         m_nLastDataHash = hashCode;

         SymbolMatrix symbolMatrix = OneDimChart as SymbolMatrix;

         // Only negative sums reach this point, because zero returned earlier; they reset the
         // scale to 1.
         if( mittlereSumme <= 0.0 )
         {
            symbolMatrix.ValuePerSymbol = 1;
            return;
         }

         // Raise by powers of ten until the sum fits the capacity. Example: sum 250,
         // MaxCols×SymbolsPerColumn = 50, ValuePerSymbol 1: 250 > 50 gives 10, and 25 ≤ 50 stops.
         while( symbolMatrix.ValuePerSymbol != 0 &&
                mittlereSumme / symbolMatrix.ValuePerSymbol >
                symbolMatrix.MaxCols * symbolMatrix.SymbolsPerColumn )
            symbolMatrix.ValuePerSymbol *= 10;

         // Lower by powers of ten until at least one symbol is shown; ValuePerSymbol is a float, so
         // dividing by 10 goes below 1 (0.1, 0.01, ...) and never reaches 0 for a positive mean sum.
         while( symbolMatrix.ValuePerSymbol != 0 &&
                mittlereSumme / symbolMatrix.ValuePerSymbol < 1.0 )
            symbolMatrix.ValuePerSymbol /= 10;
      }
   }
}
