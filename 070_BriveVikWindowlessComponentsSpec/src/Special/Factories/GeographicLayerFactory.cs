/*
 * Turns one or more physical-map connection strings into map layers and inserts them into a
 * geographic area on a windowless canvas. CreatePhysicalMaps splits the connect into parts and
 * opens each with its provider, caching the result in m_PhysicalMaps until the connect changes or
 * ReleasePhysicalMap disposes it. Create converts each opened map into _WcEntry records.
 * CreateAndInsert and the Insert overloads then place those records, building a GeographicArea
 * when the target is not one. They choose or adapt the display projection, set z-order and group
 * containers, and raise LayerCreated through Finish. The m_nNoCallFinish counter lets the outer
 * Insert call Finish instead of the nested one, and IsExistingLayer is swapped in only while
 * CreateAndInsert runs.
 */
namespace BriveVik.WindowlessComponents.Special.Special.Factories
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows.Forms;

	using BriveVik.Common.CommandSupport;
	using BriveVik.Common.ComponentModel;
	using BriveVik.Common.Interfaces;
	using BriveVik.Common.Logging;
	using BriveVik.Common.Strings;
	using BriveVik.Common.Winforms;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Drawing2D;
	using BriveVik.Maps.Layout;
	using BriveVik.Maps.Providers;
	using BriveVik.Maps.Providers.Browsing;
	using BriveVik.Maps.Providers.Exceptions;
	using BriveVik.Maps.Providers.Masks;
	using BriveVik.Maps.Providers.SpecialSupports;
	using BriveVik.Projection;
	using BriveVik.Services;
	using BriveVik.WindowlessComponents.Special.Predefined;
	using BriveVik.WindowlessComponents.Special.Properties;
	using IPhysicalMapList=System.Collections.Generic.List<BriveVik.Maps.Providers.IPhysicalMap>;
	using TraceHelper = BriveVik.Common.Logging.TraceHelper;
	#endregion

	/// <summary>
	/// Element factory whose created objects are lists of _WcEntry rather than single components,
	/// built from the physical maps named by its connection string.
	/// </summary>
	public class GeographicLayerFactory : ElementFactory, IPhysicalMapConnectionString
	{
		/// <summary>
		/// Chains to the parameterless constructor so AllowReprojectLayers starts true, then stores
		/// the connect directly; nothing is cached yet, so nothing needs releasing.
		/// </summary>
		public GeographicLayerFactory(string connect)
			: this()
		{
			m_Connect = connect;
		}


		public GeographicLayerFactory()
		{
			// Reprojection also needs the assembly-wide AllowReprojectLayers switch;
			// GetDisplayProjectionSettings checks both.
			this.AllowReprojectLayers = true;
		}

		#region Public Properties

		/// <summary>
		/// Assigning a different value disposes the cached maps, so the next CreatePhysicalMaps
		/// reopens them from the new connect.
		/// </summary>
		public string ConnectionString
		{
			get { return m_Connect; }
			set
			{
				// Reassigning the same string keeps the opened maps.
				if (m_Connect == value)
				{
					return;
				}
				m_Connect = value;
				this.ReleasePhysicalMap();
			}
		}
		/// <summary>
		/// Null means no connect yet; CreatePhysicalMaps may then ask for one. The string can hold
		/// several connection strings, which ExtractConnectionStrings splits.
		/// </summary>
		protected string m_Connect;

		#endregion

		#region Initializing via Browse Of physical maps

		/// <summary>
		/// Initialisiert den Character anhand des aus dem Navigator übergebenen Objekts.
		/// </summary>
		public virtual void InitFromBrowseResult(BrowseResult browseResult)
		{
			// Das brBrowseItems.connectionString (z.B. Datenbank in der die Sachdaten stehen oder relativer Pfad zu Tabmif)
			// bestimmt das Geographie-Engine ist. Zuweisen ist also richtig.
			this.ConnectionString = browseResult.connectionString;
			// Stored after the setter, which clears the cache; GetLayerDisplayName later falls
			// back to this result's description.
			m_brInitializeFrom = browseResult;
		}
		protected BrowseResult GetInitializingBrowseResult()
		{
			return m_brInitializeFrom;
		}

		protected BrowseResult m_brInitializeFrom;
		#endregion

		#region Physical Maps

		/// <summary>
		/// When maps are open, returns the commands of the first one. Otherwise it creates a new
		/// map for the connect's provider without opening it. That map is not stored in
		/// m_PhysicalMaps, so ReleasePhysicalMap never disposes it.
		/// </summary>
		public ICommandSupport GetPhysicalMapCommands(IServiceProvider serviceProvider)
		{
			if (m_PhysicalMaps != null)
			{
				// Yields null when the list is empty or the first map does not implement
				// ICommandSupport.
				return m_PhysicalMaps.Maps.FirstOrDefault() as ICommandSupport;
			}

			if (m_Connect == null)
			{
				return null;
			}

			// Wir erstellen hier eine neue PhysicalMap mit dem unveränderten Connect!
			string provider = PhysicalMapFactory.GetProvider(m_Connect);
			var pmap = PhysicalMapFactory.Create(serviceProvider, provider);

			// Providers that accept an info connection string receive the whole, unchanged
			// connect.
			var ican = pmap as IPhysicalMapInfoConnectionString;
			if (ican != null)
			{
				ican.InfoConnectionString = this.ConnectionString;
			}
			return pmap as ICommandSupport;
		}
		/// <summary>
		/// True from a successful CreatePhysicalMaps until ReleasePhysicalMap runs or the connect
		/// changes.
		/// </summary>
		public bool IsPhysicalMapCreated
		{
			get { return m_PhysicalMaps != null; }
		}
		protected _PhysicalMaps m_PhysicalMaps;

		/// <summary>
		/// Result of CreatePhysicalMaps; DefaultProviderName ends up as the provider of the last
		/// map that was opened.
		/// </summary>
		public class _PhysicalMaps
		{
			public string DefaultProviderName { get; set; }
			public IPhysicalMapList Maps { get; } = new IPhysicalMapList();
		}
		

		/// <summary>
		/// Disposes every cached map and clears the cache; when nothing is cached it does nothing.
		/// </summary>
		public void ReleasePhysicalMap()
		{
			if (m_PhysicalMaps == null)
			{
				return;
			}

			foreach (IPhysicalMap map in m_PhysicalMaps.Maps)
			{
				map.Dispose();
			}
			m_PhysicalMaps = null;
		}
		#endregion

		#region AskForConnectionString
		/// <summary>
		/// Bestimmen des Connect bei Einfügen.
		/// Diese Methode ist von CreatePhysicalMaps getrennt, damit Create/Decode den Ansprechpartner nicht ändern können.
		/// </summary>
		/// <returns>Verbindungszeichenfolge; null wenn abgebrochen</returns>
		protected virtual string AskForConnectionString(IServiceProvider serviceProvider, IWin32Window parent)
		{
			// The base returns null, so unless a subclass overrides this, a factory without a
			// connect produces no maps.
			return null;
		}
		#endregion

		/// <summary>
		/// Read by Create only when the map's connection string sets Unique to true;
		/// CreateAndInsert installs it just for its own duration.
		/// </summary>
		protected Predicate<ILogicalLayer> IsExistingLayer { get; set; }

		#region Create

		/// <summary>
		/// Erstellt ein <see cref="WindowlessComponent" /> anhand einer bereitgestellten <see cref="WindowlessComponentFactory" />.
		/// </summary>
		public override object Create(WindowlessComponentFactory factory)
		{
			// A null result means no connect or a failed open; exceptions from opening propagate.
			var pMaps = this.CreatePhysicalMaps(factory);
			if (pMaps == null)
			{
				return null;
			}

			List<_WcEntry> wcList = new List<_WcEntry>();
			foreach (IPhysicalMap pMap in pMaps.Maps)
			{
				// A null list means the map offered no layers; this is traced and the map skipped,
				// so the other maps still contribute.
				List<_WcEntry> entry = this.Create(factory, pMap);
				if (entry == null)
				{
					TraceHelper.Assert(false);
					TraceHelper.TraceAndReportError("PhysicalMap " + pMap.ToLogString() + " liefert keine sichtbaren Ebenen.");
					continue;
				}
				wcList.AddRange(entry);
			}
			// Returns null instead of an empty list; CreateAndInsert treats both as failure.
			if (wcList.Count <= 0)
			{
				return null;
			}
			// The list is returned as object; CreateAndInsert recovers it with a type pattern.
			return wcList;
		}

		/// <summary>
		/// Bestimmt, ob der WindowlessComponent zu Beginn sichtbar sein soll oder nicht.
		/// </summary>
		/// <param name="wc">WindowslessComponent which is to be created</param>
		/// <param name="map">MapProvider, die Wirklich_Sichtbarkeit_Layer aller Layer der Map enthält.</param>
		/// <param name="singleLayer">True, wenn nur einer der Layer aus der Datei, False, wenn es alle gibt.</param>
		/// <returns>Die korrekte Vorbelegung für Sichtbarkeit des wc.</returns>
		protected virtual bool SetVisible(WindowlessComponent wc, IPhysicalMap map, bool singleLayer)
		{
			// The base makes every component visible. Create still forces all entries visible when
			// none ends up visible.
			return true;
		}

		/// <summary>
		/// Pairs a created component with its source map, which BeforeInsert needs for projection
		/// and bounds; GroupName routes the component into a group container.
		/// </summary>
		public class _WcEntry
		{
			public WindowlessComponent WindowlessComponent { get; set; }
			public IPhysicalMap PhysicalMap { get; set; }
			public String GroupName { get; set; }
		}

		/// <summary>
		/// Erstellt mehrere <see cref="WindowlessComponent" /> anhand einer bereitgestellten <see cref="WindowlessComponentFactory" /> und <see cref="IPhysicalMap" />.
		/// </summary>
		/// <param name="factory">Factory used to create a new instance</param>
		/// <param name="map">The physcial map used for creation.</param>
		protected virtual List<_WcEntry> Create(WindowlessComponentFactory factory, IPhysicalMap map)
		{
			if (map == null)
			{
				throw new ArgumentNullException(nameof(map));
			}

			List<_WcEntry> rv = new List<_WcEntry>();

			// Options come from this map's own connection string: Layer picks one physical layer
			// by id, Groupname names the target container, Unique enables duplicate skipping and
			// Path feeds the comment.
			ArgumentDictionary args = ConnectionStringParser.Parse(map.ConnectionString);
			string specifiedLayer = args.GetFirstValue("Layer");
			string groupName = args.GetFirstValue("Groupname");
            string unique;
            // Convert.ToBoolean accepts only true/false text in any case; other text throws
            // FormatException, and a missing option means false.
            bool nur_einfpgen_wenn_nicht_da_bereits = ((unique = args.GetFirstValue("Unique")) != null) && Convert.ToBoolean(unique);
            var layers = new List<ILogicalLayer>();
            // Without Layer, every logical layer of the map is used. With Layer, only the logical
            // layers of that physical layer are used, and an unknown id leaves the list empty.
            if (specifiedLayer == null)
			{
				IEnumerable<ILogicalLayer> loglayers = map.GetAllLogicalLayers(EnumerateLogicalLayerArgs.Default);
				layers.AddRange(loglayers);
			}
			else
			{
				// eine einzelne Ebene wird gefordert.
				IPhysicalLayer physLayer = map.GetById(specifiedLayer);
				if (physLayer != null)
				{
					layers.AddRange(physLayer.GetLogicalLayers(EnumerateLogicalLayerArgs.Default));
				}
			}

			var wclist = new List<WindowlessComponent>();
			// Nonstandard physical layers supply ready-made components; these are added whatever
			// Layer or Unique say.
			foreach (IPhysicalLayer phLayer in map.PhysicalLayers)
			{
				var nonstanPlayer = phLayer as INonStandardPhysicalLayer;
				if (nonstanPlayer == null)
				{
					continue;
				}

				wclist.AddRange(nonstanPlayer.GetWindowlessComponents());
			}

            // Null tells Create(factory) that this map yielded nothing.
            if (layers.Count == 0 && wclist.Count == 0)
			{
                return null;
			}

			// So, jetzt alle Layer durchgehen.
			CompoundLayer cl = null;
		    // Records whether any entry ended up visible; see the fallback after the loops.
		    bool visibleGesetzt = false;
			foreach (ILogicalLayer loglayer in layers)
			{
                // Skips a logical layer the target area already shows, but only with Unique set
                // and a checker installed.
                if ((nur_einfpgen_wenn_nicht_da_bereits
                    && (this?.IsExistingLayer != null) && this.IsExistingLayer(loglayer)))
				{
					continue;
				}

				WindowlessComponent wax;
				// A compound logical layer becomes one CompoundLayer holding a GeographicLayer per
				// sub-layer, each placed by its ParentPlacement.
				if (loglayer is ILogicalCompoundLayer)
				{
					ILogicalCompoundLayer rogLayer = (ILogicalCompoundLayer)loglayer;
					cl = this.CreateCompoundLayer(factory);
					if (cl == null)
					{
						// Factory failures throw instead of being skipped, which aborts the whole
						// Create.
						throw new Exception("5726989501 CreateCompoundLayer failed");
					}
					cl.Caption = rogLayer.ToString();
					foreach (ILogicalLayer log in rogLayer.Layers)
					{
						// Duplicates are filtered per child too, so a compound layer may end with
						// fewer children or none.
						if (nur_einfpgen_wenn_nicht_da_bereits
							&& (this?.IsExistingLayer != null) && this.IsExistingLayer(log))
						{
							continue;
						}

						GeographicLayer clChild = this.CreateGeographicLayer(factory, log);
						if (clChild == null)
						{
							throw new Exception("5726989503 CreateGeographicLayer failed");
						}
						clChild.Caption = log.ToString();
						clChild.UseZoomdependentDetails = false;
						cl.AddChild(clChild, new ParallelogramF(log.ParentPlacement));
					}
					// For example, Path=Europe with caption Roads gives the comment "Europe >
					// Roads".
					if (args.TryGetFirstValue("Path", out string path))
					{
						cl.Comment = path + " > " + cl.Caption;
					}
					{
						cl.MainChildIndex = rogLayer.MainChildIndex;
						// The third argument is true when the connection string has no Layer
						// option.
						cl.Visible = this.SetVisible(cl, map, specifiedLayer == null);
						visibleGesetzt |= cl.Visible;
					}

					wax = cl;

					rv.Add(new _WcEntry { WindowlessComponent = wax, PhysicalMap = map, GroupName = groupName });
					// Location comes from the compound logical layer's own placement, set after
					// its children are placed.
					wax.Location = new ParallelogramF(loglayer.ParentPlacement);
				}
				else
				{
					GeographicLayer geoLayer = CreateGeographicLayer(factory, loglayer);
					if (geoLayer == null)
					{
						throw new Exception("5726989502 CreateGeographicLayer failed");
					}

					geoLayer.Caption = loglayer.ToString();

					geoLayer.RecheckLocation();
					// Visibility is decided by the overridable SetVisible, which may inspect the
					// map.
					geoLayer.Visible = this.SetVisible(geoLayer, map, specifiedLayer == null);
					if (args.TryGetFirstValue("Path", out string path))
					{
						geoLayer.Comment = path + " > " + geoLayer.Caption;
					}
					visibleGesetzt |= geoLayer.Visible;

					rv.Add(new _WcEntry { WindowlessComponent = geoLayer, PhysicalMap = map, GroupName = groupName });
				}
			}
			foreach (WindowlessComponent wc in wclist)
			{
				rv.Add(new _WcEntry { WindowlessComponent = wc, PhysicalMap = map, GroupName = groupName });
				visibleGesetzt |= wc.Visible;
			}

			// If nothing is visible, everything is shown. For example, three layers for which
			// SetVisible returned false all end up visible.
			if (true != visibleGesetzt)
			{
				foreach (var _en in rv)
				{
					_en.WindowlessComponent.Visible = true;
				}
			}
			return rv;
		}

		/// <summary>
		/// Overridable so subclasses can supply another area type; the factory's result is cast
		/// directly.
		/// </summary>
		protected virtual GeographicArea CreateGeographicArea(WindowlessComponentFactory factory)
		{
			return (GeographicArea)factory.Create(typeof(GeographicArea));
		}

		/// <summary>
		/// A null factory throws; a null from the factory is returned as is, and Create turns it
		/// into an exception. Each created layer is bound to its logical layer and logged to
		/// telemetry.
		/// </summary>
		protected virtual GeographicLayer CreateGeographicLayer(WindowlessComponentFactory factory, ILogicalLayer logLayer)
		{
			if (factory == null)
			{
				throw new ArgumentNullException(nameof(factory));
			}

			GeographicLayer layer = (GeographicLayer)factory.Create(typeof(GeographicLayer));
			if (layer == null)
			{
				return null;
			}
			layer.SetLogicalLayer(logLayer);
			this.DoTelemtryLogs(layer);
			return layer;
		}

		/// <summary>
		/// Null factory throws; otherwise the factory result is cast, and null passes through to
		/// the caller.
		/// </summary>
		protected virtual CompoundLayer CreateCompoundLayer(WindowlessComponentFactory factory)
		{
			if (factory == null)
			{
				throw new ArgumentNullException(nameof(factory));
			}
			return (CompoundLayer)factory.Create(typeof(CompoundLayer));
		}

		/// <summary>
		/// Display name for progress and error texts. It tries the LayerCaption option first, then
		/// a non-empty browse description, then the file name derived from the connection string.
		/// </summary>
		private string GetLayerDisplayName(string connectionString)
		{
			// Eigenschaft oder DisplayShort (Dateiname)
			var args = ConnectionStringParser.Parse(connectionString);
			if (args.TryGetFirstValue("LayerCaption", out string layerCaption))
			{
				return layerCaption;
			}
			if (!string.IsNullOrEmpty(this.GetInitializingBrowseResult()?.description))
			{
				return this.GetInitializingBrowseResult()?.description;
			}
			return connectionString.GetDisplayFileName();
		}

		#endregion

		/// <summary>
		/// Returns the cached set when present. Otherwise it resolves the connect, opens each part
		/// with progress reporting and cancellation, and caches the set only when every part
		/// opened. Any failure or cancellation disposes the maps opened so far and propagates.
		/// </summary>
		public virtual _PhysicalMaps CreatePhysicalMaps(IServiceProvider factory)
		{
			if (m_PhysicalMaps != null)
			{
				return m_PhysicalMaps;
			}
			m_PhysicalMaps = null;
			if (m_Connect == null)
			{
				// The user is asked only when the service provider offers a parent window; without
				// one a missing connect ends with null.
				IWin32Window parent = factory.GetService<IWin32Window>();
				if (parent != null)
				{
					// The answer is kept in m_Connect, so later calls reuse it without asking
					// again.
					m_Connect = this.AskForConnectionString(factory, parent);
				}
			}

			if (m_Connect == null)
			{
				return null;
			}

			int nr = 0;

			IProgressReporterEx fs = factory.GetService<IProgressReporterEx>();
			ProgressEventArgs args;
			args = new ProgressEventArgs(0, string.Empty);
			// The token source travels inside args, which is handed to every progress listener.
			args.CancellationTokenSource = new CancellationTokenSource();
			CancellationToken _tocken = args.CancellationTokenSource.Token;

			TraceHelper.Assert(!_tocken.IsCancellationRequested);
			var pMaps = new _PhysicalMaps();
			IPhysicalMap pending = null;
			try
			{
				List<(ArgumentString, ArgumentDictionary)> liste = m_Connect.ExtractConnectionStrings();
				foreach (var _args in liste)
				{
					string providerName = _args.Item2.GetFirstValue("Provider");
					// A part whose provider yields no map is skipped; it does not advance nr, so
					// the percentages count only created maps.
					IPhysicalMap pmap = PhysicalMapFactory.Create(factory, providerName);
					if (pmap == null)
					{
						continue;
					}

					// Holds a map that is created but not yet owned by pMaps, so finally can
					// dispose it when Open or a cancellation check throws.
					pending = pmap;
					args.Text = string.Format(Resources.FmtOeffneKartengrundlage, this.GetLayerDisplayName(_args.Item1));
					// Integer division: with three parts this reports 0, 33 and 66 before each
					// open; finally reports 100.
					args.Percent = (float)(nr * 100 / liste.Count);
					nr++;

					fs?.RaiseProgressChanged(args);
					_tocken.ThrowIfCancellationRequested();
					Maps.Providers.MapProviderLogging.TraceInformation("Öffne Geografie: " + _args.Item1);

					try
					{
						pmap.Open(_args.Item1, _tocken);
					}
					catch (Exception ex)
					{
						var newAndChanged = string.Format(Resources.ErrOpenMap, this.GetLayerDisplayName(_args.Item1));
						// The original exception becomes the inner exception of a
						// GenericMapException whose message names the layer.
						throw new GenericMapException(newAndChanged, ex);
					}
					fs?.RaiseProgressChanged(args);
					args.CheckThrowCancelledException();

					pMaps.DefaultProviderName = providerName;
					pMaps.Maps.Add(pmap);
					// From here pMaps owns the map.
					pending = null;
				}

				// Reached only when the loop completes. An exception leaves the cache unset, and
				// if every part was skipped an empty set is cached.
				m_PhysicalMaps = pMaps;
			}
			finally
			{
				args.Percent = 100;
				args.Finished = true;
				args.CancellationTokenSource?.Dispose();
				args.CancellationTokenSource = null;
				// On failure pMaps is not the cache, so the pending map and every opened map are
				// disposed; on success nothing is disposed.
				if (m_PhysicalMaps != pMaps)
				{
					pending?.Dispose();
					foreach (IPhysicalMap map in pMaps.Maps)
					{
						map.Dispose();
					}
				}
				fs?.RaiseProgressChanged(args);
			}
			// Skipped when an exception leaves the try, so telemetry is logged only for
			// successfully opened sets.
			this.DoTelemtryLogs();
			return pMaps;
		}

		#region Telemetry

		/// <summary>
		/// Logs the provider and the full connect; empty or null connects are not logged.
		/// </summary>
		private void DoTelemtryLogs()
		{
			if (string.IsNullOrEmpty(m_Connect))
			{
				return;
			}

			string provider = PhysicalMapFactory.GetProvider(this.m_Connect);
			Telemetry.LogAction("Neue_Kartengrundlage",
				new Dictionary<string, string>
				{
						{ "Provider", provider },
						{ "ConnectionString", m_Connect },
				}, null);
		}

		/// <summary>
		/// Logs one layer-kind entry per created layer. Dead border layers and any other kind fall
		/// into the last category.
		/// </summary>
		private void DoTelemtryLogs(GeographicLayer newLayer)
		{
			if (newLayer == null || newLayer.LogicalLayer == null)
			{
				return;
			}

			if (newLayer.LogicalLayer is ILogicalAreaLayer)
			{
				Telemetry.LogAction("Neue_Ebene",
					new Dictionary<string, string>
					{
						{ "Typ", "Flächig" },
					}, null);
			}
			else if (newLayer.LogicalLayer is ILogicalPointLayer)
			{
				Telemetry.LogAction("Neue_Ebene",
					new Dictionary<string, string>
					{
						{ "Typ", "Punktförmig" },
					}, null);
			}
			else if (newLayer.LogicalLayer is ILogicalBorderLayer && !(newLayer.LogicalLayer is ILogicalDeadBorderLayer))
			{
				Telemetry.LogAction("Neue_Ebene",
					new Dictionary<string, string>
					{
						{ "Typ", "Linienförmig" },
					}, null);
			}
			else
			{
				Telemetry.LogAction("Neue_Ebene",
					new Dictionary<string, string>
					{
						{ "Typ", "_DekoTopoGrenzen" },
					}, null);
			}
		}

		#endregion

		#region Allow Clones

		/// <summary>
		/// Accepts Paper and GeographicArea, and a UserContainer inside a GeographicArea that uses
		/// part of its parent's area. A CompoundLayerLight is accepted only when
		/// AllowCreateInsideCompoundLayer is set and its own area passes this check.
		/// </summary>
		public override bool CanInsertInto(WindowlessContainer ce)
		{
			// Gedacht für alle Containers, die eine Geo-Umgebung bieten: GeographicArea, GPS-Ausschnitt usw.

			if (ce is Paper)
			{
				return true;
			}

			if (ce is UserContainer uc && uc.Parent is GeographicArea && uc.ResizeMode == UserContainerResizeMode.UseParentPartialArea)
			{
				return true;
			}

			var cle = ce as CompoundLayerLight;
			if (AllowCreateInsideCompoundLayer && (cle != null) && (cle.GeographicArea != null) && CanInsertInto(cle.GeographicArea))
			{
				return true;
			}

			if (ce is GeographicArea)
			{
				return true;
			}

			return false;
		}
		#endregion

		#region Event LayerCreated
		/// <summary>
		/// Handed to LayerCreated handlers; Handled can be set by them but is not read here.
		/// </summary>
		public class LayerCreatedEventArgs : EventArgs
		{
			public LayerCreatedEventArgs(GeographicArea ga, IEnumerable<GeographicLayer> layers)
			{
				this.CreatedMap = ga;
				this.CreatedLayers = layers;
			}

			public IEnumerable<GeographicLayer> CreatedLayers { get; internal set; }
			public GeographicArea CreatedMap { get; internal set; }
			public bool Handled { get; set; }
		}

		public delegate void LayerCreatedEventHandler(object sender, LayerCreatedEventArgs e);

		public event LayerCreatedEventHandler LayerCreated;
		/// <summary>
		/// Lazy: yields GeographicLayer objects directly and those found inside compound layers,
		/// and runs only when a handler enumerates it.
		/// </summary>
		public static IEnumerable<GeographicLayer> ToGeographicLayers(object[] createdObjects)
		{
			foreach (object _co in createdObjects)
			{
				if (_co is GeographicLayer _gl)
				{
					yield return _gl;
				}
				if (_co is CompoundLayerBase _cb)
				{
					foreach (var _child in _cb.FindByType<GeographicLayer>(false))
					{
						yield return _child;
					}
				}
			}
		}
		/// <summary>
		/// Null when no area was created, for example when inserting into an existing
		/// GeographicArea, whose Finish list holds only the layers.
		/// </summary>
		private static GeographicArea FindMap(object[] createdObjects)
		{
			return createdObjects.Where(_co => _co is GeographicArea).Cast<GeographicArea>().FirstOrDefault();
		}
		private void RaiseLayerCreated(object[] createdObjects)
		{
			if (this.LayerCreated == null)
			{
				return;
			}
			// No args are built when nobody subscribes.
			this.LayerCreated(this, new LayerCreatedEventArgs(FindMap(createdObjects), ToGeographicLayers(createdObjects)));
		}

		#endregion

		#region Insert und Create inkl Clones

		/// <summary>
		/// The base Finish runs before LayerCreated fires.
		/// </summary>
		public override void Finish(object[] createdObjects)
		{
			base.Finish(createdObjects);
			this.RaiseLayerCreated(createdObjects);
		}

		/// <summary>
		/// Installs a duplicate checker for the target (null when ce is not a GeographicArea) and
		/// restores the previous checker in finally, even on exceptions. A null or empty Create
		/// result returns false without inserting.
		/// </summary>
		public override bool CreateAndInsert(WindowlessContainer ce)
		{
			// Gleichen Layer nicht ein zweites Mal einfügen:
			var naa = this.IsExistingLayer;
            try // try{ ... } finally{ ... } wegen return
            {
                this.IsExistingLayer = new Internal.ExistingLayerChecker(ce as GeographicArea).IsLayerExisting;
                if (!(this.Create(ce.Control.Factory) is List<_WcEntry> liste) || liste.Count == 0)
                {
                    return false;
                }

                return this.Insert(liste, ce);
            }
			finally
			{
				this.IsExistingLayer = naa;
			}
		}

		/// <summary>
		/// State shared by one Insert call: BeforeInsert fills it, and AfterInsertLayer reads
		/// MustInitGeographicArea.
		/// </summary>
		protected class InsertInfo
		{
			public bool MustInitGeographicArea;
			public int InsertAreaLayerPos;
			public int MaxElementCount;
			public RectangleF Bounds;
		}

		/// <summary>
		/// Above this element count the source projection is kept instead of choosing a display
		/// projection.
		/// </summary>
		public static int MaxElementsForAutoProjection = 25000;

		/// <summary>
		/// Null counts as suitable; plain latitude/longitude projections do not.
		/// </summary>
		private static bool IsNiceDisplayProjectionSettings(SpatialReference sr)
		{
			if (sr == null)
			{
				return true;
			}
			var expanded = sr.GetExpanded();
			string proj = expanded.ProjectionParameter;
			if (proj == "latlon" || proj == "longlat")
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Keeps the source projection when it is null, reprojection is disabled or the element
		/// count is too high. Otherwise it reprojects when the source is lat/lon or invalid for the
		/// bounds. The combined projection is used if it is suitable and valid; if not, a fixed
		/// definition chosen by latitude. For example, a lat/lon source with 1000 elements, no
		/// usable combined projection and bounds inside ±55 gets the default definition.
		/// </summary>
		protected virtual SpatialReference GetDisplayProjectionSettings(SpatialReference physicalProjectionSettings, int nElementCount, SpatialReference combinedProjectionSettings, RectangleF latLonBounds)
		{
			if (physicalProjectionSettings == null)
			{
				return null;
			}

			if (!Maps.Providers.AssemblyGlobalProperties.AllowReprojectLayers)
			{
				return physicalProjectionSettings;
			}
			if (!AllowReprojectLayers)
			{
				return physicalProjectionSettings;
			}
			if (nElementCount > MaxElementsForAutoProjection)
			{
				// Die Rechenzeit für Umprojektionen beträgt bei etwa 25M Koordinaten schon mehr als eine halbe Sekunde
				return physicalProjectionSettings;
			}

			bool bReproject = !IsNiceDisplayProjectionSettings(physicalProjectionSettings);

			bReproject |= !physicalProjectionSettings.IsProjectionValidFor(latLonBounds);

			if (bReproject && combinedProjectionSettings != null && IsNiceDisplayProjectionSettings(combinedProjectionSettings) && combinedProjectionSettings.IsProjectionValidFor(latLonBounds))
			{
				return combinedProjectionSettings;
			}
			if (bReproject)
			{
				string projDefinition = "+init=epsg:3857";
				// Past 55 degrees the default is replaced: Bottom above 85 gives an orthographic
				// view centred on latitude 90, Top below -85 one centred on -90, and anything else
				// a Miller world projection.
				if (latLonBounds.Bottom < -55f || latLonBounds.Top > 55f)
				{
					if (latLonBounds.Bottom > 85f)
					{
						projDefinition = "+proj=ortho +lat_0=90";
					}
					else if (latLonBounds.Top < -85f)
					{
						projDefinition = "+proj=ortho +lat_0=-90";
					}
					else
					{
						projDefinition = "+proj=mill +lat_0=0 +lon_0=0 +x_0=0 +y_0=0 +R_A +a=6371000 +b=6371000 +units=m +no_defs";
					}
				}
				return SpatialReference.FromWktString(projDefinition);
			}
			else
			{
				return physicalProjectionSettings;
			}
		}
		/// <summary>
		/// Largest element count among direct GeographicLayer entries; compound entries and their
		/// children are not counted. Returns 0 for an empty list.
		/// </summary>
		private static int GetMaxElementCount(List<_WcEntry> liste)
		{
			uint nMax = 0;
			foreach (var wcx in liste)
			{
				var gl = wcx.WindowlessComponent as GeographicLayer;
				if (gl == null)
				{
					continue;
				}
				nMax = Math.Max(nMax, gl.LogicalLayer.Elements.Count);
			}
			return (int)nMax;
		}
		/// <summary>
		/// Returns the given bounds unless they are empty. In that case it uses the map's bounds
		/// transformed to WGS84 when the map has bounds and a projection; otherwise it returns the
		/// empty rectangle.
		/// </summary>
		private static RectangleF GetLatLonBounds(RectangleF bounds, IPhysicalMap map)
		{
			var rctLatLon = bounds;
			if (rctLatLon.IsEmpty)
			{
				// Wenn die Karte einen Bereich anbietet, nehmen wir diesen
				if (map.BoundsAvailable && map.ProjectionSettings != null)
				{
					var projec = ProjectionCache.Instance.Get(map.ProjectionSettings, SpatialReference.LatLonWGS84);
					var rctLatLon2 = projec.TransformBounds(map.Bounds);

					rctLatLon = rctLatLon2;
				}
			}
			return rctLatLon;
		}
		/// <summary>
		/// Union of the WGS84 bounds of the GeographicLayers that have projection settings; others
		/// are skipped, and the result stays empty when none qualify.
		/// </summary>
		private static RectangleF GetLatLonBounds(IEnumerable<WindowlessComponent> liste)
		{
			var rctLatLon = RectangleF.Empty;
			foreach (var wcx in liste)
			{
				var gl = wcx as GeographicLayer;
				if (gl == null)
				{
					continue;
				}
				if ((gl.LogicalLayer.ProjectionSettings?.Count ?? 0) == 0)
				{
					continue;
				}
				var rec = gl.LogicalLayer.ParentPlacement;
				var proj = ProjectionCache.Instance.Get(gl.LogicalLayer.ProjectionSettings, SpatialReference.LatLonWGS84);
				rec = proj.TransformBounds(rec);
				if (rctLatLon.IsEmpty)
				{
					rctLatLon = rec;
				}
				else
				{
					rctLatLon = RectangleF.Union(rctLatLon, rec);
				}
			}
			return rctLatLon;
		}

		public bool AllowReprojectLayers { get; set; }

		/// <summary>
		/// True only when the area has a projection, the component is a GeographicLayer and
		/// CanProjectTo reports that the layer cannot be projected into it.
		/// </summary>
		private bool MustAdaptProjection(WindowlessComponent wc, GeographicArea gArea)
		{
			if (SpatialReference.IsNullOrEmpty(gArea.ProjectionSettings))
			{
				return false;
			}
			var gl = wc as GeographicLayer;
			if (gl == null)
			{
				return false;
			}
			bool canProject = GeoProjectionSupportHelper.CanProjectTo(gl.LogicalLayer.ProjectionSettings, gArea.ProjectionSettings,
				gl.LogicalLayer.ParentPlacement);
			if (canProject)
			{
				return false;
			}
			return true;
		}

		private static CmdProjectGeo GetReprojectCommand(GeographicArea ga)
		{
			return ga.Commands.Where(_cmd => _cmd is CmdProjectGeo).Cast<CmdProjectGeo>().FirstOrDefault();
		}

		/// <summary>
		/// Prefers the area's CmdProjectGeo command, updated with the destination and executed.
		/// Without that command the area is reprojected directly.
		/// </summary>
		public async static Task DoReprojectMapAsync(GeographicArea ga, SpatialReference newProjectionSettings)
		{
			var cmd = GetReprojectCommand(ga);
			if (cmd != null)
			{
				cmd.Destination = newProjectionSettings;
				cmd.Update();
				await cmd.ExecuteAsync();
			}
			else
			{
				ga.Reproject(newProjectionSettings);
			}
		}

		/// <summary>
		/// Wird vor dem Einfügen der Ebenen aufgerufen 
		/// </summary>
		protected virtual void BeforeInsert(WindowlessComponent layer, IPhysicalMap map, GeographicArea gArea, InsertInfo info)
		{
			// Runs once per entry before any layer is added. The first call on an unprojected area
			// chooses its projection and marks the area for view reset. If the chosen projection
			// is empty too, the area gets a coordinates-per-meter factor instead and later entries
			// enter this branch again.
			bool bProjectionNotSet = (gArea.ProjectionSettings == null || gArea.ProjectionSettings.Count == 0);
			if (bProjectionNotSet)
			{
				gArea.ProjectionSettings = GetDisplayProjectionSettings(map.ProjectionSettings, info.MaxElementCount, map.ProjectionSettings, GetLatLonBounds(info.Bounds, map));
				if (gArea.ProjectionSettings == null || gArea.ProjectionSettings.Count == 0)
				{
					gArea.CoordinatesPerMeterForMissingProj = map.GetUniformCoordinatesPerMeterFactor();
				}
				info.MustInitGeographicArea = true;
			}
			else if (this.MustAdaptProjection(layer, gArea))
			{
				if (gArea.ProjectionSettings == null || gArea.ProjectionSettings.Count == 0)
				{
					throw new InvalidOperationException();
				}
				// The area's current layer bounds are merged with the new layer's bounds; when the
				// area has none, the map's own bounds are used.
				var rctLatLonGA = GetLatLonBounds(gArea.Childs);
				var rcLatLonNew = RectangleF.Union(GetLatLonBounds(rctLatLonGA, map), GetLatLonBounds(info.Bounds, map));
				// Falls die GA zu klein geworden ist durch alte falsche Umprojektion, so nehme einfügende Ebene als weitere Info hinzu.

				var newProj = GetDisplayProjectionSettings(gArea.ProjectionSettings, 0, map.ProjectionSettings, rcLatLonNew);
				if (!ProjectionComparer.Instance.Equals(newProj, gArea.ProjectionSettings))
				{
					var dmap = DoReprojectMapAsync(gArea, newProj);
					// The task is not awaited; the assertion reports a reprojection that did not
					// finish synchronously.
					if (dmap.Status != TaskStatus.RanToCompletion)
					{
						TraceHelper.Assert(false);
					}
				}
			}

			// Counts the area layers already in the area; recomputed on every call.
			info.InsertAreaLayerPos = 0;
			foreach (var componi in gArea.Childs)
			{
				if (componi is GeographicLayer gl && gl.LogicalLayer is ILogicalAreaLayer)
				{
					info.InsertAreaLayerPos++;
				}
			}
		}

		/// <summary>
		/// Wird unmittelbar nach dem Einfügen der Ebenen aufgerufen 
		/// </summary>
		protected virtual void AfterInsert(List<_WcEntry> liste, GeographicArea gArea, InsertInfo info)
		{
		}
		/// <summary>
		/// Wird nach dem Erstellen der Ebene aber vor dem Einfügen in den GA aufgerufen.
		/// </summary>
		/// <returns>True wenn ok, False wenn alles abgebrochen werden soll</returns>
		protected virtual bool BeforeInsertLayer(WindowlessComponent wc, GeographicArea gArea, IPhysicalMap map, InsertInfo info)
		{
			// Adapts the projection only under the assembly-wide switch and copies the area's mask
			// as a clone; the base always returns true.
			if (Maps.Providers.AssemblyGlobalProperties.AllowReprojectLayers)
			{
				AdaptProjection(wc, gArea);
			}

			if (wc is IMaskable && gArea.Mask != null)
			{
				((IMaskable)wc).Mask = gArea.Mask.CloneTyped();
			}

			return true;
		}


		/// <summary>
		/// For a GeographicLayer, first uses an affine transform when the area accepts similar
		/// projections, and otherwise projects the layer when projections differ and it supports
		/// projecting. Compound layers recurse into their children.
		/// </summary>
		private void AdaptProjection(WindowlessComponent wc, GeographicArea gArea)
		{
			if (wc is GeographicLayer)
			{
				var logLayer = ((GeographicLayer)wc).LogicalLayer;
				Matrix mx = null;
				IServiceProvider svpPushed = null;
				// A component not yet hosted has no control, so its logical layer temporarily gets
				// the area as service provider; the previous provider is restored below.
				if (wc.Control == null)
				{
					var _svp = logLayer as IServiceProviderSite;
					if (_svp != null)
					{
						svpPushed = _svp.ServiceProvider;
						TraceHelper.Assert(gArea.Control != null, "Falls das vorkommt, sollte hier eher das Control als SP gesetzt werden.");

						_svp.ServiceProvider = gArea;
					}
				}
				if (gArea.AcceptSimilarProjections)
				{
					mx = GeographicArea.GetProjectionAffineTransform(logLayer, gArea);
				}
				if (mx != null)
				{
					// The affine path is expected to be a pure translation.
					TraceHelper.Assert(BriveVik.Drawing.Drawing2D.MatrixExtensions.IsTranslation(mx), "Verwendung einer affinen Transformation trotz unterschiedlicher Projektionen");
				}
				else if (!ProjectionComparer.Instance.Equals(gArea.ProjectionSettings, logLayer.ProjectionSettings))
				{
					var _geoProj = logLayer as IGeoProjectionSupport;
					if (_geoProj != null && _geoProj.SupportsProjecting && Maps.Providers.AssemblyGlobalProperties.AllowReprojectLayers)
					{
						_geoProj.ProjectTo(new GeoProjectionArgs(logLayer.ProjectionSettings, gArea.ProjectionSettings, logLayer.ParentPlacement));
					}
					else
					{
						TraceHelper.Assert(false, "Die Ebene müsste für die korrekte Anzeige umprojiziert werden, unterstützt dies aber nicht.");
					}
				}
				if (wc.Control == null)
				{
					var _svp = logLayer as IServiceProviderSite;
					if (_svp != null)
					{
						_svp.ServiceProvider = svpPushed;
					}
				}
			}
			else
			{
				var _cle = wc as CompoundLayerBase;
				if (_cle != null)
				{
					foreach (var _cChild in _cle.Childs)
					{
						this.AdaptProjection(_cChild, gArea);
					}
				}
			}
		}
		/// <summary>
		/// Wird nach dem Einfügen der Ebene in den GA aufgerufen.
		/// </summary>
		protected virtual void AfterInsertLayer(WindowlessComponent wc, GeographicArea gArea, IPhysicalMap map, InsertInfo info)
		{
			// Reorders the component within its actual parent, which may be a group container
			// rather than the area.
			int i2 = ZOrderHelper.GetInsertPosition(wc, wc.Parent.Childs);
			wc.Parent.Childs.MoveChildTo(wc, i2);

			if (info.MustInitGeographicArea)
			{
				// On the first insertion into a new area the view is reset to the inserted
				// content.
				gArea.ResetView();
				GeographicLayer gl1 = gArea.Childs[0] as GeographicLayer;
				if (gl1 != null)
				{
					float mindim = (float)Math.Min(gl1.Location.Width, gl1.Location.Height);

					mindim = (float)Math.Pow(10, (int)Math.Log10(mindim) - 1);
				}
			}
		}
		/// <summary>
		/// New group containers are reordered once, after all their layers were added.
		/// </summary>
		protected virtual void AfterInsertGroupContainer(CompoundLayerBase wc, GeographicArea gArea)
		{
			int i2 = ZOrderHelper.GetInsertPosition(wc, gArea.Childs);
			gArea.Childs.MoveChildTo(wc, i2);
		}

		/// <summary>
		/// Ermittelt einen Container, in den der Layer eingefügt werden soll.
		/// </summary>
		/// <param name="caption">Name des Containers: startet er mit '#', wird ein CompoundLayer gesucht oder neu angelegt.</param>
		protected virtual WindowlessContainer GetGroupContainer(WindowlessContainer parent, string caption)
		{
			CompoundLayerBase cp = null;
			if (caption.StartsWith("#"))
			{
				caption = caption.Substring(1);
				cp = parent.Childs.Cast<WindowlessComponent>().Where(c => c.Caption == caption && !c.Deleted).OfType<CompoundLayer>().FirstOrDefault();
				if (cp != null)
				{
					return cp;
				}

				cp = CreateCompoundLayer(parent.Control.Factory);
				parent.Childs.Add(cp);
				((CompoundLayer)cp).MainChildIndex = 0;
			}
			else
			{
				cp = parent.Childs.Cast<WindowlessComponent>().Where(c => c.Caption == caption && !c.Deleted).OfType<CompoundLayerLight>().FirstOrDefault();
				if (cp != null)
				{
					return cp;
				}

				cp = WindowlessComponents.Special.Predefined.Commands.CompoundLayerCommands.CommandGroupLayer.CreateGroupLayerCore(parent, parent);
			}

			if (cp == null)
			{
				TraceHelper.Assert(false);
				return null;
			}
			cp.Caption = caption;
			return cp;
		}

		/// <summary>
		/// Fügt eine liste von <see cref="WindowlessComponent" /> ein.
		/// </summary>
		/// <param name="liste">Liste von _WcEntry.</param>
		/// <param name="gArea">GeographicArea, in welche eingefügt werden soll.</param>
		protected bool Insert(List<_WcEntry> liste, GeographicArea gArea)
		{
			var ia = new InsertInfo();
			ia.MustInitGeographicArea = false;
			ia.InsertAreaLayerPos = 0;
			ia.MaxElementCount = GetMaxElementCount(liste);
			ia.Bounds = GetLatLonBounds(liste.Select((e => e.WindowlessComponent)));

			// Snapshot of existing compound children, so only containers created during this
			// insert are reordered afterwards.
			CompoundLayerBase[] alt = gArea.Childs.OfType<CompoundLayerBase>().ToArray();

			foreach (var entry in liste)
			{
				var layer = entry.WindowlessComponent;
				var map = entry.PhysicalMap;

				this.BeforeInsert(layer, map, gArea, ia);
			}

			foreach (var entry in liste.Where(e => e.WindowlessComponent != null))
			{
				var layer = entry.WindowlessComponent;
				var map = entry.PhysicalMap;

				if (!this.BeforeInsertLayer(layer, gArea, map, ia))
				{
					continue;
				}
				// Makes the caption unique within the area before adding.
				layer.Caption = gArea.GetNextCaptionLocal(layer.Caption);
				WindowlessContainer ca = gArea;
				if (!string.IsNullOrEmpty(entry.GroupName))
				{
					var _gc = this.GetGroupContainer(gArea, entry.GroupName);
					if (_gc != null)
					{
						ca = _gc;
					}
				}
				ca.AddChild(layer);

				var parrec = layer.Location;
				// An invalid or empty location throws with the layer's caption in the message.
				if (parrec.IsValid() == false || parrec.IsEmpty())
				{
					throw new InvalidOperationException(string.Format(Resources.ErrInvalidGeographicLayerSize, layer.Caption));
				}

				var wlayer = layer as GeographicLayer;
				TraceHelper.Assert(wlayer == null || wlayer.SupportsProjecting || gArea.ProjectionSettings == null, "Dieser Fall muss vorher abgefangen werden: Einfügen eines nicht-umprojizierbaren Layers in eine Karte mit Projektion.");
				if (wlayer != null && wlayer.SupportsProjecting)
				{
					wlayer.ProjectTo(gArea);
				}
				this.AfterInsertLayer(layer, gArea, map, ia);
			}

			var arr = gArea.Childs.OfType<CompoundLayerBase>().Except(alt).ToArray();
			foreach (var neu in arr)
			{
				this.AfterInsertGroupContainer(neu, gArea);
			}

			this.AfterInsert(liste, gArea, ia);

			// Direct calls finish here; calls nested inside Insert(liste, ce) leave Finish to the
			// outer call.
			if (m_nNoCallFinish == 0)
			{
				var arrca = new object[liste.Count];
				int t = 0;
				foreach (var _xx in liste.Where(e => e.WindowlessComponent != null))
				{
					arrca[t++] = _xx.WindowlessComponent;
				}
				this.Finish(arrca);
			}
			return true;
		}

		/// <summary>
		/// Nesting depth of Insert(liste, ce); Finish runs only when it is zero.
		/// </summary>
		private int m_nNoCallFinish;

		/// <summary>
		/// Brackets the work in a host component action that is ended in finally. It creates a
		/// GeographicArea filling the container's usable area when the target is not one. The area
		/// and the layers are reported together through a single Finish.
		/// </summary>
		public bool Insert(List<_WcEntry> liste, WindowlessContainer ce)
		{
			GeographicArea geoArea = null;
			var arrToFinish = new List<WindowlessComponent>();
			if ((ce.Control != null) & (ce.Control is IInteractiveWindowlessHost))
			{
				((ce.Control as IInteractiveWindowlessHost)).BeginComponentAction(Resources.KarteEinfuegen);
			}

			m_nNoCallFinish++;
			try
			{
				if (!(ce is GeographicArea))
				{
					// GA erstellen
					geoArea = this.CreateGeographicArea(ce.Control.Factory);
					geoArea.Location = (ParallelogramF)ce.UsableArea.Clone();
					ce.AddChild(geoArea);
					arrToFinish.Add(geoArea);
				}
				else
				{
					geoArea = (GeographicArea)ce;
				}
				this.Insert(liste, geoArea);

				arrToFinish.AddRange(liste.Where(e => e.WindowlessComponent != null).Select(e => e.WindowlessComponent));
				// Nach jeder Kartengrundlage-Erstellung wird der Ausschnitt auf die Karte gesetzt
				if (!(ce is GeographicArea))
				{
					// Only a newly created area has its view reset; an existing one keeps its
					// view.
					geoArea.ResetView();
				}
			}
			finally
			{
				m_nNoCallFinish--;
				if ((ce.Control != null) & (ce.Control is IInteractiveWindowlessHost))
				{
					((ce.Control as IInteractiveWindowlessHost)).EndComponentAction();
				}
			}
			// Runs after finally, so an exception skips the invalidation and Finish.
			geoArea.Invalidate();

			if (m_nNoCallFinish == 0)
			{
				this.Finish(arrToFinish.ToArray());
			}
			return true;
		}

		/// <summary>
		/// The single-component overloads are not supported; inserting goes through the list-based
		/// Insert methods.
		/// </summary>
		public sealed override bool Insert(WindowlessComponent wc, WindowlessContainer ce)
		{
			throw new NotSupportedException("The method or operation is not supported.");
		}


		public sealed override bool Insert(WindowlessComponent wc, WindowlessContainer ce, PointF Origin)
		{
			throw new NotSupportedException("The method or operation is not supported.");
		}

		public sealed override bool Insert(WindowlessComponent wc, WindowlessContainer ce, ParallelogramF Rect)
		{
			throw new NotSupportedException("The method or operation is not supported.");
		}

		/// <summary>
		/// The origin is ignored; placement comes from the map data.
		/// </summary>
		public sealed override bool CreateAndInsert(WindowlessContainer ce, PointF Origin)
		{
			return this.CreateAndInsert(ce);
		}

		/// <summary>
		/// The given parallelogram is ignored as well.
		/// </summary>
		public sealed override bool CreateAndInsert(WindowlessContainer ce, ParallelogramF par)
		{
			return this.CreateAndInsert(ce);
		}
		#endregion

		/// <summary>
		/// Reports IPhysicalMap as the inner type.
		/// </summary>
		public override System.Type GetInnerType()
		{
			return typeof(IPhysicalMap);
		}

		private Object m_InnerObject;

		public override object InnerObject
		{
			get { return m_InnerObject; }
			set { m_InnerObject = value; }
		}
		/// <summary>
		/// Off by default; read by CanInsertInto to allow insertion into a CompoundLayerLight.
		/// </summary>
		public static bool AllowCreateInsideCompoundLayer = false;
	}
}
