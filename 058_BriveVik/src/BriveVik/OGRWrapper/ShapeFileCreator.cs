/*
 * Holds native pointers to an OGR data source and layer and frees them through Close. The
 * constructor nulls both pointers, and every teardown path here calls Close only while at least
 * one is still set. Filename always returns null.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using BriveVik.OGRWrapper.OGR;

namespace BriveVik.OGRWrapper
{
    public class ShapeFileCreator : IDisposable
    {
        unsafe OGRDataSource* m_pDs;
        unsafe OGRLayer* m_pLayer;

        unsafe void InitVars()
        {
            m_pDs = null;
            m_pLayer = null;
        }

        public unsafe ShapeFileCreator()
        {
            m_pDs = null;
            m_pLayer = null;
        }

        unsafe void DestructorWorks()
        {
            if (m_pLayer != null || m_pDs!=null)
                Close();
        }

        unsafe void DestructorDirect()
        {
            if (m_pLayer != null || m_pDs != null)
                Close();
        }

        /// <summary>
        /// Releases the layer first, then the data source, and nulls each field after its release,
        /// so calling Close again does nothing.
        /// </summary>
        public unsafe void Close()
        {
            OGRLayer* pLayer = m_pLayer;
            OGRDataSource* pDs;
            if (pLayer != null)
            {
                OGRLayer.Release(pLayer);
                m_pLayer = null;
            }
            pDs = m_pDs;
            if (pDs != null)
            {
                OGRDataSource.Release(pDs);
                m_pDs = null;
            }
        }

        public String Filename
        {
            get { return null; }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches check the same condition before calling Close; the false branch does
            // so through DestructorDirect.
            if (disposing)
            {
                if (m_pLayer != null || m_pDs != null)
                    Close();
            }
            else
            {
                DestructorDirect();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer call is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
