/*
 * Sets the start and end line caps on the shared GraphanalyseImplementation properties from the
 * binding at each requested record index, then hands out the record data as the base class does.
 * It follows InnerDataSource links down to the innermost DataSource of the selected table, reads
 * its inner list as NormalizedDataBindingWrapper items and checks the binding's type for
 * BoundPropertyAttribute entries; a forceDeletion binding on BindFrom or BindTo turns that end
 * into an arrow anchor, otherwise both ends stay round.
 */
using System.Collections.Generic;
using BriveVik.Data.Common;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
    /// <summary>
    /// Graphanalyse, die Bindungen mit erzwungener Löschung durch Pfeilspitzen kennzeichnet
    /// </summary>
    class BindungsGraphanalyse : Graphanalyse
    {
        public override bool GetData(int nID, out object data1, out object data2, out object data3)
        {
            CheckPfeile(nID);
            return base.GetData(nID, out data1, out data2, out data3);
        }

        private void CheckPfeile(int nID)
        {
            DataSource ds = (DataSource)GeoReferencableSelectedTable;
            // The loop stops at the first source whose InnerDataSource is not a DataSource, so
            // with two wrapping levels it descends twice.
            while (ds != null && ds.InnerDataSource is DataSource)
            {
                ds = (DataSource)ds.InnerDataSource;
            }
            if (ds == null)
            {
                return;
            }
            // If the inner list is not a wrapper list, or nID is past its end, the method returns
            // before touching the caps, which keep their previous values.
            var wrappers = ds.InnerList as IList<PageRunningObjectGraph.NormalizedDataBindingWrapper>;
            if (wrappers == null || nID >= wrappers.Count)
            {
                return;
            }
            IDataBinding binding = wrappers[nID].DataBinding;
            // Both ends are reset to round before the attribute check, so arrow caps from an
            // earlier record do not carry over.
            GraphanalyseImplementation.Properties.LineCapStart = LineCap.Round;
            GraphanalyseImplementation.Properties.LineCapEnd = LineCap.Round;
            // With inherit set to false, only attributes declared on the binding's concrete type
            // count, not those of its base classes.
            object[] attributes = binding.GetType().GetCustomAttributes(typeof(BoundPropertyAttribute), false);
            foreach (BoundPropertyAttribute bpa in attributes)
            {
                if (bpa.PropertyName == "BindFrom" && bpa.BindingType == BindingType.forceDeletion)
                {
                    GraphanalyseImplementation.Properties.LineCapStart = LineCap.ArrowAnchor;
                }
                if (bpa.PropertyName == "BindTo" && bpa.BindingType == BindingType.forceDeletion)
                {
                    GraphanalyseImplementation.Properties.LineCapEnd = LineCap.ArrowAnchor;
                }
            }
        }
    }
}
