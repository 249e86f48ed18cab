/*
 * Relationship analysis fed by a single data column. The constructor replaces the column list with
 * one null entry and marks the implementation univariate, and GetData returns that column's cell
 * for all three data slots.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Maps.Analysis.Recordbased{
    public class UnivariateGraphanalyse:Graphanalyse{
        public UnivariateGraphanalyse(){
            DataColumnNames.Clear();
            DataColumnNames.AddRange(new string[1]);
            this.ga_impl.Univariat=true;
        }


        public override bool GetData(int nID, out object data1, out object data2, out object data3){
            object olddata=null;
            data3=null;

            data1=data2=olddata;

            // Negative IDs fail, but an nID equal to LinesCount passes this check. Whenever false
            // is returned, all three outputs are null.
            if(nID<0 || nID>this.LinesCount){
                return false;
            }

            data1=GetCell(nID,DataColumnNames[0]);
            data2=data1;
            data3=data1;
            return true;
        }

        #region LTLayerAnalysis Members

        public override string TypeDescription{
            get{
                return RecordbasedAnalysis_Resources.BeziehungenEinfach;
            }
        }

        #endregion



        protected override string GetXamlImageContent(){
            return Analysenicons_Resources.BeziehungenXaml;
        }
    }
}
