/*
 * Wraps one inner physical map, chosen when Open parses the connection string, and forwards most
 * properties and interface calls to it. Open picks an embedded GeoPackage named by GpkgFile, or
 * else a GeoPackage downloaded through the maps cache when settings allow it, or else an OGC API
 * Features map. In each case it rewrites Provider and DSN for the inner map and keeps the caller's
 * string as ConnectionString. Distance matrix files listed under Dmx also go through the shared
 * cache: Open starts them in the background, and GetDistanceMatrixFileNames waits for them. All
 * downloads use an HttpClient factory that adds a bearer token when one is available.
 */
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Strings;
using BriveVik.Common.Web;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Cache;
using BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal;
using BriveVik.Maps.Providers.SHP;
using BriveVik.Maps.Providers.SHP.Layer.Data;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal.PhysicalMapHelper;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap;

public class MapApiPhysicalMap : MapApiBasePhysicalMap, IPhysicalMapLayerDefaults, IOgrBasePhysicalMapProvider, IFixedKeyColumn, IFixedNameColumn, IHasBrowseResult, IFeatureColumnInitializer, IDistanceMatrixFileProvider, IAdditionalLayersProposal, IReleaseThreadLocalResources, IEmbeddablePhysicalMap
{
	public const string Audience = "https://maps.example";
	/// <summary>
	/// Built once by GetClientFactory and reused for every download this instance starts.
	/// </summary>
	private Func<HttpClient> _clientFactory = null;

	public MapApiPhysicalMap( )
	{
	}

	protected override IGeoDataFormat GetGeoDataFormat( )
	{
		return MapApiGeoFormat.Instance;
	}

	/// <summary>
	/// Set only when a branch of Open succeeds, and cleared by Dispose; IsOpen and the forwarding
	/// members depend on it.
	/// </summary>
	private IPhysicalMap _PhysicalMap = null;

	public override void Dispose( )
	{
		base.Dispose( );
		_PhysicalMap?.Dispose( );
		_PhysicalMap = null;
	}

	public override bool IsOpen => _PhysicalMap != null;

	public override uint ContentID =>
		(_PhysicalMap ?? throw new InvalidOperationException("2023082302: PhysicalMap not open")).ContentID;

	/// <summary>
	/// When not open, string concatenation turns the null description into empty text, giving
	/// "Map-Api ()".
	/// </summary>
	public override string Description => "Map-Api (" + _PhysicalMap?.Description + ")";

	/// <summary>
	/// Needs an open map, because it dereferences the inner map directly.
	/// </summary>
	protected override IEnumerable<IPhysicalLayer> EnumeratePhysicalLayers( )
	{
		return _PhysicalMap.PhysicalLayers.Cast<IPhysicalLayer>( );
	}

	public override SpatialReference ProjectionSettings =>
		_PhysicalMap?.ProjectionSettings ?? throw new InvalidOperationException("2023082302: PhysicalMap not open");

	public override bool BoundsAvailable => _PhysicalMap?.BoundsAvailable ??
	                                        throw new InvalidOperationException("2023082302: PhysicalMap not open");

	public override RectangleF Bounds => _PhysicalMap?.Bounds ??
	                                     throw new InvalidOperationException("2023082302: PhysicalMap not open");

	/// <summary>
	/// Reports false rather than throwing when no inner map is open.
	/// </summary>
	public override bool IsCompatibleTo(IPhysicalMap other) => _PhysicalMap?.IsCompatibleTo(other) ?? false;

	/// <summary>
	/// The lambda is created once, but each call makes a new client and fetches the token again, so
	/// later clients carry the current token; an empty token leaves the Authorization header unset.
	/// </summary>
	private Func<HttpClient> GetClientFactory( )
	{
		if(_clientFactory is null)
		{
			_clientFactory = ( ) =>
			{
				HttpClient ret = RequestHelper.CreateDefaultHttpClient( );
				string token = TokenProvider.GetToken(ServiceProvider);

				if(!string.IsNullOrEmpty(token))
					ret.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
				return ret;
			};
		}

		return _clientFactory;
	}

	[SuppressMessage("Design",
	                 "CA1031:Do not catch general exception types",
	                 Justification = "Using _s.Exception for error handling")]
	public override void Open(string connection, CancellationToken cancellationToken)
	{
		// A second Open on the same instance throws; ConnectionString stays null unless a branch
		// below finishes.
		if(_PhysicalMap != null)
			throw new InvalidOperationException($"20230815: PhysicalMap {connection} is already open");
		ConnectionString = null;
		ArgumentDictionary connectionStringArguments = ConnectionStringParser.Parse(connection);
		string provider = this.GetProviderName( );

		// Provider must exactly match this provider's own name, so a string meant for another
		// provider is rejected before anything is downloaded.
		if(!ArgumentParser.TryGetFirstValue(connectionStringArguments, "Provider", out string arg)
		   || arg != provider)
			throw new ArgumentException("Provider not supported");

		if(!ArgumentParser.TryGetFirstValue(connectionStringArguments, "DSN", out string dsnName))
			throw new ArgumentException("DSN missing");
		bool infoMode = ConnectionStringHelper.IsInfoMode(connectionStringArguments);
		string gpkgFile = ArgumentParser.GetFirstValue(connectionStringArguments, "GpkgFile");

		// GpkgFile is the argument ReadEmbedded adds, so a string read from a saved document opens
		// the local file directly with IsEmbedded set, and no download happens.
		if(!string.IsNullOrEmpty(gpkgFile))
		{
			// Used map is an embedded GeoPackage
			MapApiGpkgPhysicalMap gpkgMap = new MapApiGpkgPhysicalMap( );
			gpkgMap.ServiceProvider = ServiceProvider;
			gpkgMap.MapApiConnectionString = connection;
			ArgumentParser.Set(connectionStringArguments, "Provider", gpkgMap.GetProviderName( ));
			ArgumentParser.Set(connectionStringArguments, "DSN", gpkgFile);
			ArgumentParser.Set(connectionStringArguments, "IsEmbedded", "true");
			gpkgMap.Open(ConnectionStringParser.ToString(connectionStringArguments));
			ConnectionString = connection;
			_PhysicalMap = gpkgMap;
			return;
		}

		// Info mode skips prefetching; otherwise each Dmx entry starts a download that Open does
		// not wait for, and the continuation only traces a failure or success.
		if(!infoMode && connectionStringArguments.TryGetValue("Dmx", out List<string> dmxs))
		{
			DownloadCacheArgs downloadArgs =
				new DownloadCacheArgs
				{
					ClientFactory = GetClientFactory( ), DefaultFileExtension = ".dmx", CancellationToken = cancellationToken
				};

			foreach(string s in dmxs)
			{
				MapsCache.Instance.DownloadAsync(s, downloadArgs)
				         .ContinueWith(_s =>
				                       {
					                       if (_s.IsFaulted)
						                       TraceHelper.TraceError($"Download von {s} fehlgeschlagen",
						                                              _s.Exception,
						                                              true);

					                       if (_s.Status == TaskStatus.RanToCompletion)
						                       Trace.TraceInformation($"Download von {_s.Result} erfolgreich");
				                       } );
			}
		}

		// Example: infoMode true with AlwaysUseOGCApiInInfoMode true gives false whatever the
		// switch says; infoMode false with the switch on gives true.
		bool allowGeoPackage = (infoMode == false || AlwaysUseOGCApiInInfoMode == false) && UseGeopackage.Value;

		// The case matches only exactly Ctrl+Shift, so Ctrl+Shift+Alt leaves the setting
		// unchanged.
		if(GlobalConfig.DebugFeatures)
		{
			// Reverse the geopackage setting if shift + ctrl is pressed
			// This is for debugging purposes
			switch(Control.ModifierKeys)
			{
				case Keys.Control | Keys.Shift:
					allowGeoPackage = !allowGeoPackage;

					break;
			}
		}

		if(allowGeoPackage && ArgumentParser.TryGetFirstValue(connectionStringArguments, "Geopackage", out string gpkg))
		{
			DownloadCacheArgs cacheArgs =
				new DownloadCacheArgs
				{
					ClientFactory = GetClientFactory( ), DefaultFileExtension = ".gpkg", CancellationToken = cancellationToken
				};

			// Blocks until the GeoPackage is in the cache; an invalid result throws
			// FileNotFoundException carrying the Geopackage argument.
			DownloadCacheResult r = MapsCache.Instance.DownloadAsync(gpkg, cacheArgs).ConfigureAwait(false).GetAwaiter( )
			                                 .GetResult( );

			if(!r.IsValid)
				throw new FileNotFoundException(gpkg);
			MapApiGpkgPhysicalMap gpkgMap = new MapApiGpkgPhysicalMap( );
			gpkgMap.ServiceProvider = ServiceProvider;
			gpkgMap.MapApiConnectionString = connection;

			ArgumentParser.Set(connectionStringArguments, "Provider", gpkgMap.GetProviderName( ));
			// DSN now points at the cached local file, so the inner map opens the file instead of
			// the remote address.
			ArgumentParser.Set(connectionStringArguments, "DSN", r.Filename);
			ArgumentParser.TryGetFirstValue(connectionStringArguments, "LayerCaption", out string dtsName);

			gpkgMap.Open(ConnectionStringParser.ToString(connectionStringArguments));
			ConnectionString = connection;
			_PhysicalMap = gpkgMap;

			return;
		}

		// DSN was already required above, so this branch runs whenever neither GeoPackage branch
		// returned; the "OAPIF:" prefix is added to the DSN given to the inner map.
		if(ArgumentParser.TryGetFirstValue(connectionStringArguments, "DSN", out string uri))
		{
			MapApiOgcFeaturesPhysicalMap featuresMap = new MapApiOgcFeaturesPhysicalMap( );
			featuresMap.ServiceProvider = ServiceProvider;
			featuresMap.MapApiConnectionString = connection;
			ArgumentParser.Set(connectionStringArguments, "Provider", featuresMap.GetProviderName( ));
			ArgumentParser.Set(connectionStringArguments, "DSN", "OAPIF:" + uri);
			featuresMap.Open(ConnectionStringParser.ToString(connectionStringArguments));
			ConnectionString = connection;
			_PhysicalMap = featuresMap;
			return;
		}
	}

	/// <summary>
	/// Every layer is visible by default, whether or not it is the only layer.
	/// </summary>
	public bool GetLayerDefaultVisibility(ILogicalLayer layer, bool singleLayer)
	{
		return true;
	}

	/// <summary>
	/// Base resources are yielded first, then those of the inner map if it reports any.
	/// </summary>
	protected override IEnumerable<BriveVik.Common.Interfaces.IExternalResource> EnumerateExternalResources( )
	{
		foreach(BriveVik.Common.Interfaces.IExternalResource r in base.EnumerateExternalResources( ))
			yield return r;

		if(_PhysicalMap is BriveVik.Common.Interfaces.IExternalResourceDependent ed)
			foreach(BriveVik.Common.Interfaces.IExternalResource r in ed.GetExternalResources( ))
				yield return r;
	}

	/// <summary>
	/// Gives null when not open or when the inner map is not an OgrBasePhysicalMap.
	/// </summary>
	OgrBasePhysicalMap IOgrBasePhysicalMapProvider.GetOgrBasePhysicalMap( ) => _PhysicalMap as OgrBasePhysicalMap;

	string IFixedKeyColumn.KeyColumnName => ((_PhysicalMap as IFixedKeyColumn)?.KeyColumnName);

	string IFixedNameColumn.NameColumnName => ((_PhysicalMap as IFixedNameColumn)?.NameColumnName);

	/// <summary>
	/// Read through Value on each Open, so a changed registry value affects the next map opened.
	/// </summary>
	public static BoolRegistrySwitch UseGeopackage { get; } = new BoolRegistrySwitch(path: "Settings",
	                                                                                 name: "ShpMapApiUseGeopackage",
	                                                                                 defaultValue: true,
	                                                                                 registry: BriveVik.Common.Registry.Registry.Default);

	/// <summary>
	/// Static, so it applies to every instance opened in info mode.
	/// </summary>
	public static bool AlwaysUseOGCApiInInfoMode { get; set; } = false;

	/// <summary>
	/// Looked up by the outer connection string, not the rewritten one given to the inner map.
	/// </summary>
	BrowseResult IHasBrowseResult.GetBrowseResult( )
	{
		return BrowseResultCache.Instance.GetBrowseResult(ConnectionString);
	}

	void IFeatureColumnInitializer.InitializeColumn(DataColumn column) => InitializeColumn(column);

	/// <summary>
	/// Runs only when enumerated: it starts all Dmx downloads concurrently, waits for all of them,
	/// then yields local file names in Dmx order; no cancellation token is passed, and the first
	/// invalid result throws FileNotFoundException with its URL.
	/// </summary>
	IEnumerable<string> IDistanceMatrixFileProvider.GetDistanceMatrixFileNames( )
	{
		ArgumentDictionary args = ConnectionStringParser.Parse(ConnectionString);

		if(!args.TryGetValue("Dmx", out List<string> values))
		{
			yield break;
		}

		DownloadCacheArgs downloadArgs =
			new DownloadCacheArgs
			{
				ClientFactory = GetClientFactory( ), DefaultFileExtension = ".dmx"
			};

		List<Task<DownloadCacheResult>> tasks = new List<Task<DownloadCacheResult>>( );

		foreach(string s in values)
		{
			tasks.Add(MapsCache.Instance.DownloadAsync(s, downloadArgs));
		}

		Task[] arr = tasks.ToArray( );
		// If any download task faults, WaitAll throws AggregateException before any name is
		// yielded.
		Task.WaitAll(arr);

		foreach(Task<DownloadCacheResult> t in tasks)
		{
			DownloadCacheResult r = t.Result;

			if(!r.IsValid)
				throw new FileNotFoundException(r.Url);
			yield return r.Filename;
		}
	}

	IEnumerable<AdditionalLayersProposalResult> IAdditionalLayersProposal.GetProposedAdditionalLayerConnectionStrings( )
	{
		// Never proposes additional layers.
		yield break;
	}

	void IReleaseThreadLocalResources.ReleaseThreadLocalResources( )
	{
		if(_PhysicalMap is IReleaseThreadLocalResources rtlr)
		{
			rtlr.ReleaseThreadLocalResources( );
		}
	}

	public bool IsEmbeddable(IServiceProvider serviceProvider, string connectionString)
	{
		// Only a GeoPackage-backed inner map can be embedded, and only if that map agrees.
		return _PhysicalMap is MapApiGpkgPhysicalMap gpkg && gpkg.IsEmbeddable(serviceProvider, connectionString);
	}

	/// <summary>
	/// Stores the value ReadFile returns for "Gpkg" as the GpkgFile argument, which Open then
	/// treats as an embedded GeoPackage; the input comes back unchanged when DSN is empty or
	/// nothing was read.
	/// </summary>
	public string ReadEmbedded(LTXmlReaderHelper LTReader, IServiceProvider serviceProvider, string connectionString)
	{
		const string filenameLocalName = "GpkgFile";
		ArgumentDictionary args = ConnectionStringParser.Parse(connectionString);
		string filename = ArgumentParser.GetFirstValue(args, "DSN");
		if(string.IsNullOrEmpty(filename)) return connectionString;

		const string localName = "Gpkg";
		string value = LTReader.ReadFile(localName);

		if(string.IsNullOrEmpty(value))
			return connectionString;

		ArgumentParser.Set(args, filenameLocalName, value);

		return ConnectionStringParser.ToString(args);
	}

	public bool WriteEmbedded(LTXmlWriterHelper writer, IServiceProvider serviceProvider, string embeddedConnectionString)
	{
		if(_PhysicalMap is MapApiGpkgPhysicalMap gpkg)
		{
			string plainConnectionString = gpkg.ConnectionString;
			// Passes the inner map's own connection string rather than the
			// embeddedConnectionString parameter; OGC Features maps return false below.
			return gpkg.WriteEmbedded(writer, serviceProvider, plainConnectionString);
		}

		return false;
	}
}
