using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Xml;

using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.UIElements;
using BriveVik.Common.Web;
using BriveVik.Common.Winforms;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    using PredefinedWmtsService = BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems.PredefinedWmtsService;
    using TileSystem = BriveVik.Maps.Providers.OgcApi.Tiles.TileSystem;
    using TraceHelper = BriveVik.Common.Logging.TraceHelper;

    /// <summary>
    /// Kachelebene, deren Kachel-URLs aus einer Vorlage (<see cref="FormatString"/>) oder aus einem
    /// vordefinierten Dienst (<see cref="PredefinedService"/>) stammen.
    /// </summary>
    [DefaultResourceClass(typeof(Properties.Resources))]
    public class UserDefinedMercatorRasterLayer : TileSetRasterLayer, IIconProvider
    {
        /// <summary>
        /// Holds only the service reference. The values it supplies are copied into the provider,
        /// so setting this back to null keeps those copied settings.
        /// </summary>
        private PredefinedWmtsService m_predefinedService;

        public UserDefinedMercatorRasterLayer()
        {
            // Every new layer starts with the localized caption that DefaultCaption also exposes
            // for callers without an instance.
            Caption = DefaultCaption;
        }

        public static string DefaultCaption
        {
            get { return Raster_Resources.UserDefinedMercatorRasterLayer_Caption; }
        }

        protected override TileSetRasterProvider CreateProvider()
        {
            // The base class calls this to create its provider. RasterProvider casts the result
            // back to this type, so returning any other type would make every property below fail
            // on a null provider.
            return new UserDefinedMercatorRasterProvider(Drawing.Factories.Instance);
        }

        /// <summary>Der Provider der Ebene als <see cref="UserDefinedMercatorRasterProvider"/>.</summary>
        protected UserDefinedMercatorRasterProvider RasterProvider
        {
            // The `as` cast yields null, rather than throwing, when the base class holds a
            // provider of another type.
            get { return ImageProvider as UserDefinedMercatorRasterProvider; }
        }

        #region Properties

        /// <summary>
        /// Vordefinierter Dienst; beim Setzen werden URL-Vorlage, Kachelsystem, Zoombereich,
        /// Copyright und Zugangsdaten aus dem Dienst übernommen. null: benutzerdefiniert.
        /// </summary>
        [Browsable(false)]
        public PredefinedWmtsService PredefinedService
        {
            get { return m_predefinedService; }
            set
            {
                // The comparison is by reference, so assigning the same instance again does not
                // reapply its defaults over values the user has since edited.
                if (ReferenceEquals(m_predefinedService, value))
                    return;
                // The notification goes out before the field changes, with the old and new service
                // as arguments.
                RaisePropertyChanged("PredefinedService", m_predefinedService, value);
                m_predefinedService = value;
                // With null, the template, zoom range and credentials from the previous service
                // all stay as they were.
                if (value != null)
                    ApplyPredefinedService(value);
                Invalidate();
            }
        }

        private void ApplyPredefinedService(PredefinedWmtsService svc)
        {
            // The provider properties are requested from the service before any of its values are
            // read below.
            svc.GetProviderProperties();

            // The service's own tile system takes precedence over its provider's. If both are
            // null, the layer keeps its current tile system.
            TileSystem ts = svc.TileSystem ?? svc.Provider?.TileSystem;
            if (ts != null)
                TileSystem = ts;
            // A service without a URL scheme leaves an empty template. ShowAccessKey then reports
            // false, and GetConnectionError reports that there are no tiles.
            FormatString = svc.GetImageUrlScheme ?? string.Empty;
            // NotSet means the service prescribes no format, so the layer's current format is
            // kept.
            if (svc.TileFormat != TileFormats.NotSet)
                TileFormat = svc.TileFormat;
            // Each zoom assignment goes through its own setter, so each one that changes a value
            // clears the tile cache and invalidates on its own.
            MinZoomlevel = svc.MinZoomlevel;
            MaxZoomlevel = svc.MaxZoomlevel;
            CopyrightString = svc.CopyrightString;
            UsageHintUrl = svc.Provider?.UsageHintUrl;
            ProviderWebsiteUrl = svc.Provider?.ProviderWebsiteUrl;
            // A key the user has already entered survives a switch of service. Only an empty key
            // is filled with the service default.
            if (string.IsNullOrEmpty(AccessKey))
                AccessKey = svc.DefaultAccessKey;
            // When the service needs no authentication, the existing user name and password are
            // left untouched. The same applies to each field that already holds a value.
            if (svc.AuthenticationRequired)
            {
                if (string.IsNullOrEmpty(UserName))
                    UserName = svc.DefaultUserName;
                if (string.IsNullOrEmpty(Password))
                    Password = svc.DefaultPassword;
            }
        }

        /// <summary>URL-Vorlage der Kacheln mit den Makros [X], [Y], [Z], [Q], [Key] usw.</summary>
        [Browsable(false)]
        public string FormatString
        {
            get { return RasterProvider.FormatString; }
            set
            {
                // Null is stored as an empty string, so the equality check and ShowAccessKey never
                // see null from this property.
                value = value ?? string.Empty;
                if (RasterProvider.FormatString == value)
                    return;
                // The notification fires while the provider still holds the old template.
                RaisePropertyChanged("FormatString", RasterProvider.FormatString, value);
                RasterProvider.FormatString = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Changing the key clears the provider's cache as well as invalidating, unlike the user
        /// name and password setters.
        /// </summary>
        [Browsable(false)]
        public string AccessKey
        {
            get { return RasterProvider.AccessKey; }
            set
            {
                if (RasterProvider.AccessKey == value)
                    return;
                RaisePropertyChanged("AccessKey", RasterProvider.AccessKey, value);
                RasterProvider.AccessKey = value;
                // The cache is cleared after the provider has taken the new key, and only then is
                // the layer invalidated.
                RasterProvider.ClearCache();
                Invalidate();
            }
        }

        /// <summary>
        /// Changing the user name invalidates the layer but keeps the provider's cache.
        /// </summary>
        [Browsable(false)]
        public string UserName
        {
            get { return RasterProvider.UserName; }
            set
            {
                if (RasterProvider.UserName == value)
                    return;
                RaisePropertyChanged("UserName", RasterProvider.UserName, value);
                RasterProvider.UserName = value;
                Invalidate();
            }
        }

        [Browsable(false)]
        public string Password
        {
            get { return RasterProvider.Password; }
            set
            {
                if (RasterProvider.Password == value)
                    return;
                RaisePropertyChanged("Password", RasterProvider.Password, value);
                RasterProvider.Password = value;
                Invalidate();
            }
        }

        /// <summary>
        /// This setter and the two URL setters below only notify and store the value. They neither
        /// invalidate the layer nor touch the cache.
        /// </summary>
        [Browsable(false)]
        public string CopyrightString
        {
            get { return RasterProvider.CopyrightString; }
            set
            {
                if (RasterProvider.CopyrightString == value)
                    return;
                RaisePropertyChanged("CopyrightString", RasterProvider.CopyrightString, value);
                RasterProvider.CopyrightString = value;
            }
        }

        [Browsable(false)]
        public string UsageHintUrl
        {
            get { return RasterProvider.UsageHintUrl; }
            set
            {
                if (RasterProvider.UsageHintUrl == value)
                    return;
                RaisePropertyChanged("UsageHintUrl", RasterProvider.UsageHintUrl, value);
                RasterProvider.UsageHintUrl = value;
            }
        }

        [Browsable(false)]
        public string ProviderWebsiteUrl
        {
            get { return RasterProvider.ProviderWebsiteUrl; }
            set
            {
                if (RasterProvider.ProviderWebsiteUrl == value)
                    return;
                RaisePropertyChanged("ProviderWebsiteUrl", RasterProvider.ProviderWebsiteUrl, value);
                RasterProvider.ProviderWebsiteUrl = value;
            }
        }

        /// <summary>
        /// The zoom limits are stored in the provider. Changing either one clears the cache and
        /// then invalidates.
        /// </summary>
        [Browsable(false)]
        public int MinZoomlevel
        {
            get { return RasterProvider.MinZoomlevel; }
            set
            {
                if (RasterProvider.MinZoomlevel == value)
                    return;
                RaisePropertyChanged("MinZoomlevel", RasterProvider.MinZoomlevel, value);
                RasterProvider.MinZoomlevel = value;
                RasterProvider.ClearCache();
                Invalidate();
            }
        }

        [Browsable(false)]
        public int MaxZoomlevel
        {
            get { return RasterProvider.MaxZoomlevel; }
            set
            {
                if (RasterProvider.MaxZoomlevel == value)
                    return;
                RaisePropertyChanged("MaxZoomlevel", RasterProvider.MaxZoomlevel, value);
                RasterProvider.MaxZoomlevel = value;
                RasterProvider.ClearCache();
                Invalidate();
            }
        }

        /// <summary>Ob die URL-Vorlage im Eigenschaftendialog angezeigt wird.</summary>
        [Browsable(false)]
        public virtual bool ShowUrlFormat
        {
            // This is always true here. It is virtual, so derived layers can hide the template.
            get { return true; }
        }

        /// <summary>Ob ein Zugangsschlüssel eingegeben werden kann (die Vorlage enthält [Key]).</summary>
        [Browsable(false)]
        public bool ShowAccessKey
        {
            get
            {
                string fs = FormatString;
                // The check is case-sensitive. For example, "tiles/[Z]/[X]/[Y]?k=[Key]" gives
                // true, while "[key]" or an empty template gives false.
                return !string.IsNullOrEmpty(fs) && fs.Contains("[Key]");
            }
        }

        /// <summary>Ob Benutzername und Passwort angeboten werden.</summary>
        [Browsable(false)]
        public bool ShowCredentialSettings
        {
            // A user-defined layer with no service always offers credentials. A predefined service
            // offers them only when it requires authentication.
            get { return PredefinedService == null || PredefinedService.AuthenticationRequired; }
        }

        #endregion

        /// <summary>
        /// Ruft eine Testkachel ab. Liefert null bei Erfolg, sonst die Fehlermeldung.
        /// </summary>
        public string GetConnectionError(IWindow parentWindow)
        {
            UserDefinedMercatorRasterProvider provider = RasterProvider;
            // A missing provider and an empty template are both reported as "no tiles".
            if (provider == null || string.IsNullOrEmpty(provider.FormatString))
                return Raster_Resources.Error_NoTiles;
            // A template that contains [Key] but has no key filled in fails here, before any
            // request is made.
            if (ShowAccessKey && string.IsNullOrEmpty(AccessKey))
                return Raster_Resources.ErrNoAccessKey;

            // The test tile is at the lowest allowed zoom, clamped at zero. A MinZoomlevel of -1
            // tests zoom 0; a MinZoomlevel of 3 tests zoom 3.
            int zoom = Math.Max(0, provider.MinZoomlevel);
            // The tile at column 0 and row 0 is requested. The provider fills the template macros
            // for it.
            string url = provider.GetUrl(0, 0, zoom);
            if (string.IsNullOrEmpty(url))
                return Raster_Resources.Error_NoTiles;

            try
            {
                HttpClientHandler handler = RequestHelper.InitializeDefaultHttpClient();
                // Credentials replace the default credentials only when the provider supplies
                // some.
                var cred = provider.GetTileAccessCredentials();
                if (cred != null)
                {
                    handler.Credentials = cred;
                    handler.UseDefaultCredentials = false;
                }
                using (HttpClient client = RequestHelper.CreateDefaultHttpClient(handler))
                {
                    // The provider's optional hook can adjust the client, for example its headers,
                    // before the request is sent.
                    provider.InitializeHttpClient?.Invoke(client);
                    // The request blocks the calling thread until the response arrives.
                    using (HttpResponseMessage response = client.GetAsync(url).ConfigureAwait(false).GetAwaiter().GetResult())
                    {
                        if (!response.IsSuccessStatusCode)
                            return string.Format("({0}) {1}\n{2}", (int)response.StatusCode, response.ReasonPhrase, url);
                        byte[] data = response.Content.ReadAsByteArrayAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                        // A successful response with an empty body still counts as "no tiles".
                        if (data == null || data.Length == 0)
                            return Raster_Resources.Error_NoTiles + "\n" + url;
                    }
                }
            }
            catch (Exception x)
            {
                TraceHelper.TraceError(x);
                Exception inner = x;
                // The loop walks to the innermost exception, so the message shows the root cause
                // rather than a wrapper around it.
                while (inner.InnerException != null)
                    inner = inner.InnerException;
                return inner.Message;
            }
            // Null means the test tile arrived with content.
            return null;
        }

        #region Icon

        /// <summary>
        /// The interface call forwards to the static method, so the icon can also be obtained
        /// without an instance.
        /// </summary>
        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            return GetStaticIcon(args);
        }

        public static IImage GetStaticIcon(IconProviderArgs args)
        {
            // The icon is built from a XAML resource, using the type's full name as identifier, at
            // the size and back colour the caller asks for.
            return IconHelper.GeticonFromXamlDef(typeof(UserDefinedMercatorRasterLayer).FullName, Properties.Resources.InternetkarteXaml, args.Size, args.BackColor);
        }

        #endregion

        #region Xml-Reader/-Writer

        /// <summary>
        /// The service is stored by its key, and only when one is set. Every other setting is
        /// written explicitly, so any values the user overrode are kept.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            if (PredefinedService != null)
                helper.WriteAttributeString("PredefinedService", PredefinedService.Key);
            helper.WriteAttributeString("FormatString", FormatString);
            // The tile format is stored as its integer value, and ReadXml casts it back.
            helper.WriteAttributeString("TileFormat", (int)TileFormat);
            helper.WriteAttributeString("AccessKey", AccessKey);
            helper.WriteAttributeString("UserName", UserName);
            helper.WriteAttributeString("Password", Password);
            helper.WriteAttributeString("CopyrightString", CopyrightString);
            helper.WriteAttributeString("UsageHintUrl", UsageHintUrl);
            helper.WriteAttributeString("ProviderWebsiteUrl", ProviderWebsiteUrl);
            helper.WriteAttributeString("MinZoomlevel", MinZoomlevel);
            helper.WriteAttributeString("MaxZoomlevel", MaxZoomlevel);
            // The base class content comes before the TileSystem element.
            helper.WriteBaseClass(base.WriteXml);
            helper.WriteWithoutType("TileSystem", TileSystem);
        }

        /// <summary>
        /// The service is applied first, so the attributes read after it override the defaults it
        /// copied. Each attribute falls back to the current value, so a missing attribute keeps
        /// whatever the service or constructor set.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            string key = helper.GetAttribute("PredefinedService", (string)null);
            if (!string.IsNullOrEmpty(key))
            {
                // A key that no registered service has is ignored, and the layer then loads as
                // user-defined.
                PredefinedWmtsService svc = PredefinedWmtsServices.Instance.GetServices().FirstOrDefault(_s => _s.Key == key);
                if (svc != null)
                    PredefinedService = svc;
            }
            FormatString = helper.GetAttribute("FormatString", FormatString);
            TileFormat = (TileFormats)helper.GetAttribute("TileFormat", (int)TileFormat);
            AccessKey = helper.GetAttribute("AccessKey", AccessKey);
            UserName = helper.GetAttribute("UserName", UserName);
            Password = helper.GetAttribute("Password", Password);
            CopyrightString = helper.GetAttribute("CopyrightString", CopyrightString);
            UsageHintUrl = helper.GetAttribute("UsageHintUrl", UsageHintUrl);
            ProviderWebsiteUrl = helper.GetAttribute("ProviderWebsiteUrl", ProviderWebsiteUrl);
            MinZoomlevel = helper.GetAttribute("MinZoomlevel", MinZoomlevel);
            MaxZoomlevel = helper.GetAttribute("MaxZoomlevel", MaxZoomlevel);
            // A TileSystem child replaces the layer's tile system with a freshly read instance,
            // overriding the one taken from the service.
            helper.AddCustomHandler("TileSystem", _r =>
            {
                var ts = new TileSystem();
                ts.ReadXml(_r);
                TileSystem = ts;
            });
            helper.ReadElements(base.ReadXml);
        }

        #endregion
    }
}
