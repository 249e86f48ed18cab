using System.Collections;
using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using Easymap.AddIn.Common.Graphics;
using BriveVik.Drawing.Winforms;

namespace Easymap.AddIn.Mapping
{
    /// <summary>
    /// A class containing the coordinate system.
    /// </summary>
	[ComVisible(true),
     ClassInterface(ClassInterfaceType.None),
     ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IProjection))]
    public class Projection : BaseObject, global::Easymap.AddIn.COM.IProjection
    {
		/// <summary>
		/// Wraps a projection from the underlying library so scripts can transform points and
		/// rectangles through COM.
		/// </summary>
		internal Projection(BriveVik.Projection.Projection projection)
		{
			EMProjection = projection;
		}

        /// <exclude />
		internal BriveVik.Projection.Projection EMProjection
		{ 
			get;
			private set;
		}
        #region PointF Transform(PointF pt) 
        /// <summary>
        /// Transform point from one coordinate system to another.
        /// </summary>
        /// <param name="pt">The point to transform.</param>
        /// <returns>PointF</returns>
        public PointF Transform(PointF pt)        
        {
            // Converts the COM-facing point to a System.Drawing point, then to the library's point
            // type, transforms it, and converts the result back the same way.
            return (PointF)EMProjection.Transform(((System.Drawing.PointF)pt).FromGDI()).ToGDI();            
        }
        #endregion
        #region PointF Retransform(PointF pt)
        /// <summary>
        /// Retransform point from one coordinate system to another.
        /// </summary>
        /// <param name="pt">Point to transform </param>
        /// <returns>PointF</returns>
        public PointF Retransform(PointF pt)        
        {
            // Inverse of Transform(PointF), using the same conversion chain in both directions.
            return (PointF)EMProjection.Retransform(((System.Drawing.PointF)pt).FromGDI()).ToGDI();
        }
        #endregion
        #region RectangleF Transform(RectangleF rect)
        /// <summary>
        /// Transform Rectangle from one coordinate system to another.
        /// </summary>
        /// <param name="rect">Rectangle to transform.</param>
        /// <returns>RectangleF</returns>
        public RectangleF Transform(RectangleF rect)            
        {
            // The second argument is passed as true; the bounds of the transformed rectangle come
            // from the library, not from transforming two corners here.
            return (RectangleF)this.EMProjection.TransformBounds(((System.Drawing.RectangleF)rect).FromGDI(), true).ToGDI();
        }
        #endregion
        #region RectangleF Retransform(RectangleF rect)
        /// <summary>
        /// Retransform Rectangle from one coordinate system to another.
        /// </summary>
        /// <param name="rect">Rectangle to transform.</param>
        /// <returns>RectangleF</returns>
        public RectangleF Retransform(RectangleF rect)
        {
            // Inverse of Transform(RectangleF), with the same true argument passed to the library.
            return (RectangleF)this.EMProjection.RetransformBounds(((System.Drawing.RectangleF)rect).FromGDI(), true).ToGDI();
        }
        #endregion
        #region string ProjectionSettings
        /// <summary>
        /// Gets the ProjectionSettings.
        /// </summary>
        /// <value>
        /// The ProjectionSettings.
        /// </value>
        public string ProjectionSettings
		{
			get 
			{
				// Describes the source coordinate system only; null when the source is null or
				// empty.
				return CoordinateSystemToString(this.EMProjection.Source);
			}
		}
        #endregion
        /// <summary>
        /// Returns null for a null or empty table so callers can treat "no coordinate system"
        /// uniformly instead of getting an empty description.
        /// </summary>
        internal static string CoordinateSystemToString(Hashtable coordSys)
        {
            if (coordSys == null || coordSys.Count == 0)
            {
                return null;
            }
            BriveVik.Projection.SpatialReference spatialRef = BriveVik.Projection.SpatialReference.FromHashtable(coordSys);
            // Uses the invariant form so the string does not depend on the current culture.
            return BriveVik.Projection.ProjectionConverter.Instance.ConvertToInvariantString(spatialRef);
		}
		/// <summary>
		/// Inverse of CoordinateSystemToString; the result is null when the converted value is not
		/// a SpatialReference.
		/// </summary>
		internal static Hashtable StringToCoordinateSystem(string sCoordSys)
		{
            BriveVik.Projection.ProjectionConverter conv = new BriveVik.Projection.ProjectionConverter();
			System.Collections.Hashtable coordSys = conv.ConvertFrom(sCoordSys) as BriveVik.Projection.SpatialReference;
			return coordSys;
		}
        /// <summary>
        /// Same invariant string form as CoordinateSystemToString, but for a reference that is
        /// already a SpatialReference.
        /// </summary>
        internal static string SpatialReferenceToString(BriveVik.Projection.SpatialReference sr)
        {
            if (sr == null)
                return null;
            return BriveVik.Projection.ProjectionConverter.Instance.ConvertToInvariantString(sr);
        }
    }
}
