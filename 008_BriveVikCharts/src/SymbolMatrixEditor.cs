/*
 * Rescales a symbol matrix chart's value per symbol by powers of ten after segment definition
 * changes, but only when the hash of the current column names differs from the last recorded one.
 */
namespace BriveVik.Charts {
    public class SymbolMatrixEditor : BaseOneDimChartEditor {
        int m_nLastDataHash;

        /// <summary>
        /// Adding the hashes makes the result independent of column order.
        /// </summary>
        static int GetDataHash( string[] dataColumnNames ) {
            int h = 0;
            for ( int i = 0; i < dataColumnNames.Length; i++ ) {
                h += dataColumnNames[ i ].GetHashCode();
            }
            return h;
        }

        protected override void OnBeforeSetDataColumnNames( string[] newDataColumnNames ) {
            base.OnBeforeSetDataColumnNames( newDataColumnNames );
            m_nLastDataHash = GetDataHash( newDataColumnNames );
        }

        protected override void SegmentDefChanged() {
            base.SegmentDefChanged();
            if ( m_sizingProps == null ) {
                return;
            }
            double si = m_sizingProps.MittlereSumme;
            if ( si == 0 ) {
                return;
            }
            int h = GetDataHash( DataColumnNames );
            if ( h == m_nLastDataHash ) {
                return;
            }
            m_nLastDataHash = h;

            BriveVik.Charts.SymbolMatrix sym = OneDimChart as SymbolMatrix;

            // A negative sum falls back to one unit per symbol.
            if ( si <= 0 ) {
                sym.ValuePerSymbol = 1;
                return;
            }

            // Grows the value tenfold until the sum fits the matrix capacity, e.g. sum 2500,
            // capacity 100: 1 becomes 10, then 100, where 25 fits.
            while ( sym.ValuePerSymbol != 0 && si / sym.ValuePerSymbol > sym.MaxCols * sym.SymbolsPerColumn ) {
                sym.ValuePerSymbol = sym.ValuePerSymbol * 10;
            }

            // Shrinks tenfold until at least one symbol shows; both loops stop if the value
            // reaches zero.
            while ( sym.ValuePerSymbol != 0 && si / sym.ValuePerSymbol < 1 ) {
                sym.ValuePerSymbol = sym.ValuePerSymbol / 10;
            }
        }
    }
}
