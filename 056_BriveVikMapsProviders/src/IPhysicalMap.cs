using BriveVik.Drawing;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.Threading;

namespace BriveVik.Maps.Providers
{
	/// <summary>
	/// Opened map source; it must be disposed to release its resources.
	/// </summary>
	public interface IPhysicalMap: IDisposable
	{
		#region Interface IPhysicalMap

		IGeoDataFormat GeoDataFormat { get; }

        /// <summary>
        /// Die physische Karte ist geöffnet, das heißt, die Map-Datei und alle evtl.
        /// benötigten Informationen sind verfügbar.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// The cancellation token defaults to none, so by default the open cannot be cancelled.
        /// </summary>
        void Open(string connection, CancellationToken cancellationToken=default(CancellationToken));

		/// <summary>
		/// Connection that was passed to Open.
		/// </summary>
		string ConnectionString { get;  }

		/// <summary>
		/// Value for the map content that is compared alongside IsCompatibleTo.
		/// </summary>
		uint ContentID { get;  }

		string Filename { get; }

		/// <summary>
		/// Kurze textuelle Beschreibung der Karte.
		/// </summary>
		string Description { get; }
		IEnumerable<IPhysicalLayer> PhysicalLayers { get; }

		/// <summary>
		/// Spatial reference of all the coordinates in this map.
		/// </summary>
		SpatialReference ProjectionSettings { get; }

        /// <summary>
        /// Read Bounds only when this is true.
        /// </summary>
        bool BoundsAvailable { get; }
        RectangleF Bounds { get; }

        
		/// <summary>
		/// Tells whether the layers of the other map can be used in place of this one.
		/// </summary>
		bool IsCompatibleTo(IPhysicalMap other);

		#endregion Interface IPhysicalMap
	}
}
