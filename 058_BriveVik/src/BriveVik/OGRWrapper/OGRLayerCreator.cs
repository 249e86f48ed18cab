using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// Anlegen und Verwalten von Layern in lokalen Files.
    /// </summary>
    public partial class OGRLayerCreator : IDisposable
    {
        #region Fields

        private OGRDataSourceCreator m_pDataSourceCreator;
        private readonly OGRDataSourceCreatorNativeStateHandle m_nativeState;
        private string m_layername;
        private bool m_topologyCorrection;
        private Dictionary<string, bool> m_usedStyles;

        #endregion

        #region Methods

        /// <summary>
        /// Initialisierung der privaten Felder.
        /// </summary>
        private void InitVars()
        {
            // Starts with no styles recorded and topology correction switched off.
            m_usedStyles = new Dictionary<string, bool>();
            m_topologyCorrection = false;
        }

        /// <summary>
        /// Länge des Feldes ermitteln. Geht nur für <see cref="string"/> und <see cref="double"/>, die anderen Typen haben feste Länge.
        /// </summary>
        /// <param name="column">Die Spalte</param>
        /// <returns>Die Länge</returns>
        private static int GetFieldLen(DataColumn column)
        {
            // A null column returns -1, which is different from the 0 that fixed-width types
            // return.
            if (column == null)
                return -1;

            // Floating-point types get a fixed width: 15 for double and 7 for float.
            if (column.DataType == typeof(double))
                return 15;

            if (column.DataType == typeof(float))
                return 7;

            // All integer types, and any other non-string type, return 0, so they use their
            // default width.
            if (column.DataType == typeof(short))
                return 0;

            if (column.DataType == typeof(int))
                return 0;

            if (column.DataType == typeof(uint))
                return 0;

            if (column.DataType == typeof(ulong))
                return 0;

            if (column.DataType != typeof(string))
                return 0;

            // A column without a table has no rows, so it gets the minimum width of 1.
            if (column.Table == null)
                return 1;

            DataRowCollection rows = column.Table.Rows;
            int ordinal = column.Ordinal;
            // The width starts at 1, so an empty table or all-empty strings still give a width of
            // at least 1. Example: values "ab" and "abcd" give 4.
            int nLen = 1;

            for (int i = 0; i < rows.Count; i++)
            {
                object cellValue = rows[i][ordinal];
                // DBNull is not null, so its ToString text (length 0) is measured and cannot push
                // the width below 1.
                if (cellValue != null)
                {
                    string text = cellValue.ToString();
                    nLen = Math.Max(nLen, text.Length);
                }
            }

            return nLen;
        }

        protected internal unsafe GDALDataset* GetGDALDataset()
        {
            // Assumes the dataset pointer is the first member of the native creator state.
            return *(GDALDataset**)GetState();
        }

        protected internal unsafe COGRDataSourceCreatorNativeState* GetState()
        {
            // This check gives a more specific message than the handle's own
            // ObjectDisposedException.
            if (m_nativeState.IsInvalid)
                throw new ObjectDisposedException("Die Datenquelle wurde bereits geschlossen.");
            var ret = m_nativeState.ToCOGRDataSourceCreatorNativeState();
            GC.KeepAlive(this);
            return ret;
        }

        #endregion

        #region Construction

        static OGRLayerCreator()
        {
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Die Datenquelle wird geschlossen. Danach können neue Layer nicht mehr erstellt werden.
        /// </summary>
        public void Close()
        {
            // After Close, GetState throws, so no more layers or features can be added.
            m_nativeState.Dispose();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name des neu erstellten Layers.
        /// </summary>
        public string Layername
        {
            get { return m_layername; }
        }

        /// <summary>
        /// Topologiekorrektur ist gesetzt.
        /// </summary>
        public bool TopologyCorrection
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_topologyCorrection; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_topologyCorrection = value; }
        }

        #endregion

        #region Public Methods & Operators

        public void AddColumn(DataColumn column)
        {
            if (column == null) throw new ArgumentNullException("column");
            string columnName = column.ColumnName;
            Type dataType = column.DataType;
            // The width comes from scanning the current rows, so rows added later can hold longer
            // strings than this width allows.
            int nWidth = GetFieldLen(column);
            AddColumn(columnName, dataType, nWidth);
        }

        public void AddFeature(PointF[] points, object[] data)
        {
            // A null third argument is passed on to the full overload.
            AddFeature(points, data, null);
        }

        public void AddFeature(PolylineF[] lines, object[] data)
        {
            AddFeature(lines, data, null);
        }

        public void AddFeature(PolyPolygonF poly, object[] data)
        {
            AddFeature(poly, data, null);
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// The bulk of the clean-up code is implemented in Dispose(bool)
        /// </summary>
        /// <param name="disposing">Call Dispose(true) to free both managed and unmanaged resources</param>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Both branches dispose the native state handle. SafeHandle keeps its own release safe
            // even when this runs during finalization.
            if (disposing)
            {
                // free other managed objects that implement
                // IDisposable only
                m_nativeState.Dispose();          // Yeah, deterministic destruction for the poor.
            }
            else
            {
                m_nativeState.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
