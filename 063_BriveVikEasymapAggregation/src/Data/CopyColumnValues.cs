/*
 * Copies values from a source list into a column of a destination data source by matching key
 * columns. Start adds a temporary reference column to Dst that, for each Dst row, looks up the
 * SrcColumn value of the Src row whose SrcMatchingColumn matches the row's DstMatchingColumn
 * value. Each non-null looked-up value is written into DstColumn, and the temporary column is
 * removed again afterwards. Filter can restrict rows by their own key value, and an exception in
 * any single row is reported through ErrorOccured instead of stopping the run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Data.CalculatedData;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common.Columns.Reference;


namespace BriveVik.Easymap.Aggregation.Data
{
    /// <summary>
    /// Kopiert Spaltenwerte aus einer Quelle über Verknüpfungsspalten in ein Ziel.
    /// </summary>
    public class CopyColumnValues
    {
        public CopyColumnValues()
        {
            // Start hands this mode to the temporary reference column, so callers must change it
            // before calling Start for it to take effect.
            this.AggregationMode = AggregationMode.DropDoubles;
        }

        /// <summary>
        /// Quelle
        /// </summary>
        public IBindingList Src { get; set; }

        /// <summary>
        /// Qulle-Spalte
        /// </summary>
        public string SrcColumn { get; set; }

        /// <summary>
        /// Quell-Matching-Spalte
        /// </summary>
        public string SrcMatchingColumn { get; set; }

        /// <summary>
        /// Ziel
        /// </summary>
        public DataSource Dst { get; set; }

        /// <summary>
        /// Ziel-Spalte
        /// </summary>
        public string DstColumn { get; set; }

        /// <summary>
        /// Ziel-Matching-Spalte
        /// </summary>
        public string DstMatchingColumn { get; set; }

        /// <summary>
        /// Aggregationsmodus der Verknüpfung.
        /// </summary>
        public AggregationMode AggregationMode { get; set; }

        /// <summary>
        /// Ablauf.
        /// </summary>
        public void Start()
        {
            // The temporary column is the join: its local key is Dst's matching column, its
            // foreign key is Src's matching column, and its value is the Src column; a key
            // mismatch is set not to mark an error on the column.
            TmpReferenceColumn reference_column = new TmpReferenceColumn(this.Src);
            reference_column.LocalKeyColumnName = this.DstMatchingColumn;
            reference_column.ForeignKeyColumnName = this.SrcMatchingColumn;
            reference_column.ForeignValueColumnName = this.SrcColumn;
            reference_column.AggregationMode = this.AggregationMode;
            reference_column.LookupDBNull = true;
            reference_column.SetErrorIfMismatch = false;
            this.Dst.Columns.Add(reference_column);


            // Descriptors are fetched once before the loop and reused for every row.
            var dstRefCol = this.Dst.Columns[this.DstMatchingColumn].PropertyDescriptor;
            var tempRefCol = reference_column.PropertyDescriptor;
            var dstVal = this.Dst.Columns[this.DstColumn].PropertyDescriptor;

            foreach (Object obj in this.Dst.Rows)
            {
                try
                {
                    // The filter receives the row's own key value, not the looked-up value;
                    // rejected rows keep their DstColumn unchanged.
                    if (this.Filter != null && !this.Filter(dstRefCol.GetValue(obj)))
                        continue;

                    Object val = tempRefCol.GetValue(obj);
                    // A null lookup result leaves the existing DstColumn value in place, so no row
                    // is overwritten with null.
                    if (val != null)
                    {
                        dstVal.SetValue(obj, val);
                    }
                }
                #region catch
                catch (Exception)
                {
                    // Errors from the filter, the lookup or SetValue all end up here; the event
                    // carries EventArgs.Empty and no row detail, and processing continues with the
                    // next row.
                    if (this.ErrorOccured != null)
                        this.ErrorOccured(this, EventArgs.Empty);
                }
                #endregion
            }

            // Removing the temporary column brings Dst's column set back to what it was before
            // Start.
            this.Dst.Columns.Remove(reference_column);
        }

        /// <summary>
        /// Eventhandler bei Fehler.
        /// </summary>
        public event EventHandler ErrorOccured;

        /// <summary>
        /// A null Filter means every row of Dst is processed.
        /// </summary>
        public Predicate<object> Filter = null;
    }
}
