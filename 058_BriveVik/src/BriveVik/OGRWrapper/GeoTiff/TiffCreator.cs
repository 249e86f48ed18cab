/*
 * Wraps a native GDAL dataset pointer and closes it at most once through Destroy, whether by
 * Dispose or the finalizer. ImageSize reads the dataset's dimensions while it is open.
 */
using System;
using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.OGRWrapper.GeoTiff
{
    public partial class TiffCreator : IDisposable
    {
        private unsafe GDALDataset* m_pDataset;

        unsafe void Destroy()
        {
            // The local copy is checked and closed, and then the field is nulled so a repeated
            // Destroy does nothing.
            var list = this.m_pDataset;
            if (list != null)
            {
                Module1.GDALClose((void*)list);
                this.m_pDataset = null;
            }
        }

        public unsafe TiffCreator(string filename, Size s, Size blockSize)
        {
            Initialize(filename, s, blockSize);
        }


        public unsafe TiffCreator(string filename, Size s)
        {
            Initialize(filename, s, Size.Empty);
        }

        ~TiffCreator()
        {
            Dispose(false);
        }

        public static void RgbToPct(
            string filenameDst, 
            string filenameSrc)
        {
            // The cast picks the IProgressReporterEx overload and passes no reporter.
            RgbToPct(filenameDst, filenameSrc, (IProgressReporterEx) null);
        }

        public unsafe Size ImageSize
        {
            get
            {
                var dataset = m_pDataset;

                // A closed dataset yields Size.Empty rather than a null dereference.
                if (dataset == null)
                    return Size.Empty;

                var s = new Size(Module1.GDALGetRasterXSize(m_pDataset), Module1.GDALGetRasterYSize(dataset));

                // This keeps the finalizer from closing the dataset while the native size calls
                // still run.
                GC.KeepAlive((object) this);

                return s;
            }
        }

        private void DisposeManaged()
        {
            this.Destroy();
        }

        private void DisposeUnmanaged()
        {
            this.Destroy();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Both branches end in Destroy, since the native pointer is the only field to release.
            if (disposing)
                DisposeManaged();
            else
                DisposeUnmanaged();
        }

        public void Dispose()
        {
            Dispose(true);
            // The dataset is already closed here, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
