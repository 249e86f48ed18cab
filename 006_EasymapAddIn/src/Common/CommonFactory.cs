using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;

using Easymap.AddIn.COM;
using Easymap.AddIn.Common.Graphics;

using BriveVik.Common.Comparison;
using BriveVik.Projection;

namespace Easymap.AddIn.Common
{
	/// <summary>
	/// The <see cref="CommonFactory"/> is much like
	/// the <see cref="SystemFactory"/>, in that
	/// it is accessible via the <see cref="Application"/> one level above it.
	/// 
	/// The <see cref="SystemFactory"/> delivers handles to system services (such as
	/// serialization), the <see cref="CommonFactory"/> delivers commonly used
	/// mathematical functions
	/// </summary>
	[ComVisible(true),
	ClassInterface(ClassInterfaceType.None),
	ComDefaultInterface(typeof(COM.ICommonFactory))]
	public sealed class CommonFactory : BaseObject, ICommonFactory
	{
		/// <summary>
		/// Being internal and taking an argument, this constructor cannot be called by COM clients,
		/// which have no public parameterless constructor to create the class with, so instances
		/// come only from code inside this assembly. The given document is stored as is, with no
		/// null check, so a null argument gives a factory whose Document is null. The private
		/// setter is never used again within this class, so Document stays the document passed here
		/// for the factory's lifetime. None of the factory members shown refer to Document.
		/// </summary>
		internal CommonFactory(Document doc) => Document = doc;

		/// <summary>
		///   The currently active <see cref="Document">Document</see>.
		/// </summary>
		public Document Document { get; private set; }

		#region ICommonFactory Members

		/// <summary>
		///   Creates a new <see cref="RectangleF">RectangleF</see> structure, initialized to { 0, 0, 0, 0 }
		/// </summary>
		/// <returns>
		///   A <see cref="RectangleF">RectangleF</see> structure, initialized to { 0, 0, 0, 0 }
		/// </returns>
		public RectangleF CreateRectangleF() => (RectangleF)default(System.Drawing.RectangleF);

		/// <summary>
		///   Creates a new <see cref="PointF">PointF</see> structure, initialized to { 0, 0 }
		/// </summary>
		/// <returns>
		///   A <see cref="PointF">PointF</see> structure, initialized to { 0, 0 }
		/// </returns>
		public PointF CreatePointF() => new PointF(System.Drawing.PointF.Empty);

		/// <summary>
		///   Creates a new <see cref="PointArray">PointArray</see>, initialized with one empty point.
		/// </summary>
		/// <returns>
		///   A <see cref="PointF">PointArray</see>, initialized with one empty point
		/// </returns>
		public PointArray CreatePointArray() => new PointArray();

		/// <summary>
		///   Gets the <see cref="Projection.SpatialReference">SpatialReference</see>
		///   representation of the WGS84 geographical coordinate system
		/// </summary>
		/// <returns>
		///   A string representing the <see cref="Projection.SpatialReference">SpatialReference</see>
		///   of the WGS84 geographical coordinate system
		/// </returns>
		public string CoordinateSystemWGS84 => Mapping.Projection.SpatialReferenceToString(SpatialReference.LatLonWGS84)
		;

		/// <summary>
		///   Gets the <see cref="Projection.SpatialReference">SpatialReference</see>
		///   representation of the Gauß-Krüger cylindrical coordinate system
		/// </summary>
		/// <returns>
		///   A string representing the <see cref="Projection.SpatialReference">SpatialReference</see>
		///   of the Gauß-Krüger cylindrical coordinate system
		/// </returns>
		public string CoordinateSystemGK3 => Mapping.Projection.SpatialReferenceToString(SpatialReference.PredefinedSpatialReferences.Where(_sr => _sr.ID == "EPSG:31467").FirstOrDefault())
		;

		/// <summary>
		///   Gets the <see cref="Projection.SpatialReference">SpatialReference</see>
		///   representation of the predefined "LT" SpatialReference
		/// </summary>
		/// <returns>
		///   A string representing the <see cref="Projection.SpatialReference">SpatialReference</see>
		///   of the predefined "LT" coordinate system
		/// </returns>
		public string CoordinateSystemLT => Mapping.Projection.SpatialReferenceToString(SpatialReference.PredefinedSpatialReferences.Where(_sr => _sr.ID == "LT").FirstOrDefault())
		;

		/// <summary>
		///   Gets the <see cref="Projection.SpatialReference">SpatialReference</see>
		///   representation of the Pseudo Mercator CS used by Google
		/// </summary>
		/// <returns>
		///   A string representing the <see cref="Projection.SpatialReference">SpatialReference</see>
		///   of the Pseudo Mercator coordinate system used by Google
		/// </returns>
		public string CoordinateSystemPseudoMercator => Mapping.Projection.SpatialReferenceToString(SpatialReference.GoogleMercator)
		;

		/// <summary>
		///   Gets the default <see cref="IComparer">IComparer</see>.
		/// </summary>
		/// <value>The default <see cref="IComparer">IComparer</see>.</value>
		public IComparer DefaultComparer => BriveVik.Common.Comparison.DefaultComparer.Default
		;

		#endregion
	}
}
