/*
 * Reusable IGeoDataFormat implementation that holds a name, a description, capability flags and a
 * required physical map factory. Map browsers and map creators come from optional delegates. The
 * extension properties keep SupportedFileExtensions and WindowsFileFilter in step: setting either
 * one fills the filter, but only while no filter exists yet. Subclasses use the protected static
 * helpers to wrap a raw constructor call and pass the service provider to results that implement
 * IServiceProviderSite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Creation;

namespace BriveVik.Maps.Providers
{
	/// <summary>
	/// This class provides you with a default implementation for convenience.
	/// </summary>
	public class GenericGeoDataFormat : IGeoDataFormat
	{
		private string _name;
		private string _description;

		private PhysicalMapCreatorDelegate _physicalMapFactory;
		private string _defFileExtension;

		private string[] _supportedFileExtensions = new string[0];
		private GeoFormatCapabilities _capabilities;

		/// <summary>
		/// Empty strings are rejected like null, so Name and Description start out non-empty.
		/// Capabilities default to FileBased.
		/// </summary>
		public GenericGeoDataFormat(string name, string description, PhysicalMapCreatorDelegate physicalMapFactory, GeoFormatCapabilities capabilities = GeoFormatCapabilities.FileBased)
		{
			if (String.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			if (String.IsNullOrEmpty(description))
			{
				throw new ArgumentNullException("description");
			}

			if (physicalMapFactory == null)
			{
				throw new ArgumentNullException("physicalMapFactory");
			}

			_name = name;
			_description = description;
			_capabilities = capabilities;
			_physicalMapFactory = physicalMapFactory;
		}

		public string Name
		{
			get
			{
				return _name;
			}
			protected set
			{
				if (String.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("Name must not be null or empty.");
				}
				_name = value;
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
			// Unlike the Name setter, this one accepts null or empty values.
			protected set { _description = value; }
		}

		public GeoFormatCapabilities GetCapabilities()
		{
			return _capabilities;
		}

		protected void SetCapabilities(GeoFormatCapabilities capabilities)
		{
			_capabilities = capabilities;
		}

		public UInt32 DefaultContentID { get; set; }

		public string DefaultFileExtension
		{
			get
			{
				return _defFileExtension;
			}
			// Example: on a fresh instance, setting ".abc" also sets SupportedFileExtensions to {
			// ".abc" }, and that setter already builds the filter. The later
			// AutoCreateWindowsFileFilter call then leaves the filter unchanged. Setting null
			// clears only the default extension.
			set
			{
				_defFileExtension = value;
				if (_supportedFileExtensions.Length == 0 && value != null)
				{
					SupportedFileExtensions = new [] { value};
				}
				// The assertion runs after the assignment, so an extension without a leading dot
				// is still stored.
				TraceHelper.Assert(_defFileExtension == null || _defFileExtension.StartsWith("."));

				if (value != null)
				{
					AutoCreateWindowsFileFilter(null);
				}
			}
		}

		/// <summary>
		/// Enthält eine Liste mit Dateiendungen die die unterstützten Karteninhalte enthalten.
		/// </summary>
		public IEnumerable<String> SupportedFileExtensions
		{
			get
			{
				return _supportedFileExtensions;
			}
			set
			{
				// Null is treated as an empty list. ToArray stores a separate array, so later
				// changes to the given sequence have no effect.
				if (value == null)
				{
					value = new string[0];
				}
				_supportedFileExtensions = value.ToArray();
				_supportedFileExtensions.Foreach(_ext => TraceHelper.Assert(_ext.StartsWith(".")), false);

				// An empty list leaves any existing filter untouched.
				if (_supportedFileExtensions.Length > 0)
				{
					AutoCreateWindowsFileFilter(_supportedFileExtensions);
				}
			}
		}

		public String WindowsFileFilter { get; set; }

		protected void AutoCreateWindowsFileFilter(IEnumerable<String> allowedExtendions = null)
		{
			if (allowedExtendions == null)
			{
				allowedExtendions = new[] { DefaultFileExtension };
			}

			// Fills only an unset filter, so an explicitly assigned or earlier generated filter is
			// kept. Example: Description "Roads" with extensions .abc and .xyz gives "Roads
			// (*.abc;*.xyz)|*.abc;*.xyz".
			if (WindowsFileFilter == null && allowedExtendions != null && allowedExtendions.Any())
			{
				var ext = String.Join(";",
					allowedExtendions.Select(ext2 => "*" + ext2)
					);
				WindowsFileFilter = Description + " (" + ext + ")|" + ext;
			}
		}

		/// <summary>
		/// Helper for physical map factories. A null result is an error here, unlike in the browser
		/// and creator helpers below.
		/// </summary>
		protected static IPhysicalMap CreatePhysicalMapRawAndInititialize(Func<IPhysicalMap> rawCreator, PhysicalMapFromFormatCreationArgs args)
		{
			if (rawCreator == null)
			{
				throw new ArgumentNullException("rawCreator");
			}
			var physMap = rawCreator();
			if (physMap == null)
			{
				throw new InvalidOperationException("The rawCreator function must not return null.");
			}

			var sprovSite = physMap as IServiceProviderSite;
			if (sprovSite != null)
			{
				sprovSite.ServiceProvider = args.ServiceProvider;
			}

			return physMap;
		}

		/// <summary>
		/// The factory's result is returned as is. Passing the service provider is left to the
		/// factory, for example through CreatePhysicalMapRawAndInititialize.
		/// </summary>
		public IPhysicalMap CreatePhysicalMap(PhysicalMapFromFormatCreationArgs args)
		{
			var physMap = _physicalMapFactory.Invoke(args);

			if (physMap == null)
			{
				throw new InvalidOperationException("PhysicalMapFactory must not return null.");
			}
			return physMap;
		}

		/// <summary>
		/// Rejecting null keeps the rule set by the constructor that a physical map factory is
		/// always present.
		/// </summary>
		protected void SetPhysicalMapFactory(PhysicalMapCreatorDelegate physicalMapFactory)
		{
			if (physicalMapFactory == null)
			{
				throw new ArgumentNullException("physicalMapFactory");
			}
			_physicalMapFactory = physicalMapFactory;
		}

		public Maps.Providers.MapBrowserCreatorDelegate MapBrowserFactory { get; set; }

		protected static IPhysicalMapBrowser CreateMapBrowserRawAndInititialize(Func<IPhysicalMapBrowser> rawCreator, MapBrowserCreationArgs args)
		{
			if (rawCreator == null)
			{
				throw new ArgumentNullException("rawCreator");
			}
			// A null browser is passed through, because DefaultBrowseSource treats a missing
			// browser as a format that cannot be browsed.
			var mp = rawCreator();
			if (mp == null)
			{
				return null;
			}
			var sprovSite = mp as IServiceProviderSite;
			if (sprovSite != null)
			{
				sprovSite.ServiceProvider = args.ServiceProvider;
			}
			return mp;
		}

		public IPhysicalMapBrowser CreateMapBrowser(MapBrowserCreationArgs args)
		{
			// Returns null when no MapBrowserFactory is set, and CreateMapCreator likewise when no
			// MapCreatorFactory is set.
			return MapBrowserFactory?.Invoke(args);
		}

		public Maps.Providers.PhysicalMapCreatorFactoryDelegate MapCreatorFactory { get; set; }

		protected static IPhysicalMapCreator CreateMapCreatorRawAndInititialize(Func<IPhysicalMapCreator> rawCreator, MapCreatorCreationArgs args)
		{
			if (rawCreator == null)
			{
				throw new ArgumentNullException("rawCreator");
			}
			var mapCreator = rawCreator();
			if (mapCreator == null)
			{
				return null;
			}
			var sprovSite = mapCreator as IServiceProviderSite;
			if (sprovSite != null)
			{
				sprovSite.ServiceProvider = args.ServiceProvider;
			}
			return mapCreator;
		}

		public IPhysicalMapCreator CreateMapCreator(MapCreatorCreationArgs args)
		{
			return MapCreatorFactory?.Invoke(args);
		}
	}
}
