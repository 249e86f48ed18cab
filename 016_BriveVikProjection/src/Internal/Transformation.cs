using System;
using BriveVik.Projection.Internal.PInvoke;

namespace BriveVik.Projection.Internal
{
    /// <summary>
    /// Represents a transformation from one CRS to another
    /// </summary>
    internal sealed class Transformation: IDisposable
    {
        #region Private Fields
        /// <summary>
        /// The source and destination CRS are not disposed by this class. Only the native
        /// transformation handle built from them is released here.
        /// </summary>
        private CRS _Source;
        private CRS _Dest;
        /// <summary>
        /// Stays null until EnsureTransformation first runs, so Dispose has to tolerate a null
        /// handle.
        /// </summary>
        private ProjHandle _Pointer;

        /// <summary>
        /// This flag is set before the native create call, so creation is attempted at most once
        /// per instance, even when it throws.
        /// </summary>
        private bool CreatedTransformation;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes the <see cref="Transformation" /> class.
        /// </summary>
        static Transformation()
        {
            // The static constructor runs once per AppDomain, before any member of this class is
            // used, so this setup comes before the first native call made here.
            DllSearchPath.Initialize();
        }

        /// <summary>
        /// Constructvs the transformatiob.
        /// </summary>
        /// <param name="src">The source CRS.</param>
        /// <param name="dest">The dest CRS.</param>
        public Transformation(CRS src, CRS dest)
        {
            // Neither argument is checked here. ThrowIfDisposed later treats a null CRS the same
            // as a disposed one.
            _Source = src;
            _Dest = dest;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the source CRS.
        /// </summary>
        /// <value>The source CRS.</value>
        internal CRS Source
        {
            get { return _Source; }
        }

        /// <summary>
        /// Gets the destination CRS.
        /// </summary>
        /// <value>The destination CRS.</value>
        internal CRS Destination
        {
            get { return _Dest; }
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// Throws an exception if disposed.
        /// </summary>
        private void ThrowIfDisposed()
        {
            // A missing CRS counts as disposed. Each CRS also checks its own disposal state.
            if (_Source == null)
                throw new ObjectDisposedException("_From");
            if (_Dest == null)
                throw new ObjectDisposedException("_Dest");

            _Source.ThrowIfDisposed();
            _Dest.ThrowIfDisposed();
        }

        /// <summary>
        /// Ensures that the transformation has been performed.
        /// </summary>
        private void EnsureTransformation()
        {
            // The native transformation is built lazily on the first Transform call, not in the
            // constructor.
            if (CreatedTransformation == true)
                return;

            CreatedTransformation = true;

            // No area of use and no options are passed. A null options array reaches the native
            // side as NULL.
            _Pointer = ProjLocked.proj_create_crs_to_crs_from_pj(_Source.Handle, _Dest.Handle,
                IntPtr.Zero, null);

            // An invalid handle means the native create failed. The library's last error text
            // becomes the exception message.
            if (_Pointer.IsInvalid)
            {
                string error = Globals.GetLastError();
                throw new ProjectionException(error);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Transforms the specified coordinates.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// If 0, then no errors occured, otherwise the error code.
        /// </returns>
        public int Transform(PInvoke.PJ_DIRECTION direction, ref double x, ref double y)
        {
            ThrowIfDisposed();
            EnsureTransformation();

            // Clearing the error first means the proj_errno read below reflects only this call.
            ProjLocked.proj_errno_reset(_Pointer);
            // z and t are set to zero, so only a 2D point is transformed.
            PJ_COORD from = new PJ_COORD(x, y);
            try
            {
                // The finally block resumes logging even if the native call throws, so the suspend
                // and resume always stay paired.
                Globals.SuspendLogging();
                
                PJ_COORD result = ProjLocked.proj_trans(_Pointer, direction, from);
                int error = ProjLocked.proj_errno(_Pointer);

                // Any infinite component marks a failed point. Both outputs then become positive
                // infinity, whatever error code is returned.
                if (result.IsInvalid() == false)
                {
                    x = result.x;
                    y = result.y;
                }
                else
                {
                    x = y = Double.PositiveInfinity;
                }
                return error;
            }
            finally
            {
                Globals.ResumeLogging();
            }
        }

        /// <summary>
        /// Transforms the specified coordinates.
        /// </summary>
        /// <param name="direction">The projection direction.</param>
        /// <param name="point_count">The number of points to process</param>
        /// <param name="point_offset">The offset in the arrays where
        /// coordinates to process begin.  If this parameter is set to zero,
        /// then all coordinates are processed</param>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        /// If 0, then no errors occured, otherwise the error code.
        /// </returns>
        public int Transform(PInvoke.PJ_DIRECTION direction, int point_count, int point_offset, double[] x, double[] y)
        {
            ThrowIfDisposed();
            EnsureTransformation();


            // The arrays are pinned so the GC cannot move them while native code reads and writes
            // through raw pointers. Both handles are freed in the finally block.
            System.Runtime.InteropServices.GCHandle hx = System.Runtime.InteropServices.GCHandle.Alloc(x, System.Runtime.InteropServices.GCHandleType.Pinned);
            System.Runtime.InteropServices.GCHandle hy = System.Runtime.InteropServices.GCHandle.Alloc(y, System.Runtime.InteropServices.GCHandleType.Pinned);
            int rc = 0;
            
            // Reset before the call so the code read afterwards belongs to this batch only.
            ProjLocked.proj_errno_reset(_Pointer);
            try
            {
                #region Handle Full Array Transformation
                // If full array transformation is requested, then a pointer
                // provides ProjLocked will pointers to the beginning of the x and y arrays.
                // This optimization reduced overhead in full transformations as the amount
                // of marshalling can be reduced.
                IntPtr px = System.Runtime.InteropServices.Marshal.UnsafeAddrOfPinnedArrayElement(x, point_offset);
                // Both pointers start at element point_offset. point_offset plus point_count must not exceed
                // either array's length, because the native side reads and writes that many doubles from there.
                IntPtr py = System.Runtime.InteropServices.Marshal.UnsafeAddrOfPinnedArrayElement(y, point_offset);
                
                Globals.SuspendLogging();

                // A stride of 8 bytes is one double, so values are contiguous. With point_count 3 and
                // point_offset 0, x[0..2] and y[0..2] are overwritten in place. z and t are NULL with a count of
                // 0, so only x and y are transformed.
                int result = ProjLocked.proj_trans_generic(_Pointer, direction,
                        px, 8, point_count,
                        py, 8, point_count,
                        IntPtr.Zero, 8, 0,
                        IntPtr.Zero, 8, 0);
            
                // The method returns the native error status, not a count of transformed points.
                rc = ProjLocked.proj_errno(_Pointer);
                #endregion
            }
            finally
            {
                Globals.ResumeLogging();
                hx.Free();
                hy.Free();
            }

            return rc;
        }

        /// <summary>
        /// Calculates the effect of a transformation on a bounding box.
        /// </summary>
        /// <param name="direction">The dir.</param>
        /// <param name="rtIn">The rt in.</param>
        /// <param name="rtOut">The rt out.</param>
        /// <param name="densify_pts">The densify_pts.</param>
        /// <returns>
        /// Returns 0 on success.
        /// </returns>
        public int Transform(PInvoke.PJ_DIRECTION direction, RectangleD rtIn, out RectangleD rtOut, int densify_pts = 21)
        {
            ThrowIfDisposed();
            EnsureTransformation();

            // rtOut is assigned first so that its fields can receive the four native outputs.
            rtOut = new RectangleD();

            int rc = 0;

            ProjLocked.proj_errno_reset(_Pointer);
            try
            {
                Globals.SuspendLogging();

                // densify_pts is the number of sample points along each edge, 21 by default.
                // Sampling the edges, not only the corners, keeps curved edges inside the output
                // extent.
                int result = ProjLocked.proj_trans_bounds(
                    _Pointer, 
                    direction,
                    rtIn.XMin, rtIn.YMin, rtIn.XMax, rtIn.YMax,
                    out rtOut.XMin, out rtOut.YMin, out rtOut.XMax, out rtOut.YMax, 
                    densify_pts);
                rc = ProjLocked.proj_errno(_Pointer);
            }
            finally
            {
                Globals.ResumeLogging();
            }

            return rc;
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Disposes of the transformation.
        /// </summary>
        /// <param name="disposing">True if disposing, false if finalizing.</param>
        private void Dispose(bool disposing)
        {
            // The handle is still null if no Transform call ever ran.
            if (_Pointer != null)
                _Pointer.Dispose();
        }
        #endregion
    }
}
