/*
 * Fetches a Mapbox GL sprite sheet and cuts single icons out of it. The sheet image and its JSON
 * index are downloaded from Url with ".png" and ".json" appended. Downloads go through
 * DownloadCache with one reused HttpClient, which carries a bearer token when an ITokenProvider
 * supplies one. GetImage loads the sheet and then the index, looks up the icon's rectangle, copies
 * that region into a new bitmap and keeps it per icon name. Each download is tried once per
 * instance and blocks the caller until it is done. After a failed attempt, lookups return null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Common.Web;
using BriveVik.Drawing;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model;
using BriveVik.Maps.VectorTiles.Styles.Scripting;

using Newtonsoft.Json;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;



namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL
{
    public class SpritesManager
    {
        #region Backing fields

        IDrawingFactory _drawingFactory = Drawing.Factories.Instance;
        private string _url;
        private IImage _spriteImage;
        private Dictionary<string, SpriteDef> _spriteDefs;
        private HttpClient _HttpClient;
        /// <summary>
        /// Last token and the time it was fetched; the default time is DateTime.MinValue, so the
        /// first request always asks the provider.
        /// </summary>
        private (string token, DateTime gotIt) _lastToken;
        /// <summary>
        /// Set before the first download attempt, so the sheet and the index are each requested
        /// only once, even when the attempt fails.
        /// </summary>
        private bool _downloadImageStarted;
        private bool _downloadSpriteDefStarted;

        #endregion Backing fields

        public IDrawingFactory DrawingFactory
        {
            get => _drawingFactory;
            set => _drawingFactory = value;
        }

        /// <summary>
        /// Cache of cut-out icons by name, filled by GetImage.
        /// </summary>
        private readonly Dictionary<string, IImage> NameToImage = new();

        public SpritesManager()
        {
        }

        public string Url
        {
            get => _url;
            set => _url = value;
        }

        public string JsonUrl => Url + ".json";

        public string ImageUrl => Url + ".png";

        private HttpClient CreateHttpClient(IServiceProvider serviceProvider, string url)
        {
            if (_HttpClient == null)
            {
                _HttpClient = RequestHelper.CreateDefaultHttpClient();
                _HttpClient.Timeout = new TimeSpan(0, 0, 10);
            }

            string token = null;
            if (_lastToken.gotIt < DateTime.Now - TimeSpan.FromMinutes(1))
            {
                var tokenProvider = serviceProvider.GetService<ITokenProvider>();


                if (Uri.TryCreate(url, UriKind.Absolute, out var uri1))
                {
                    url = uri1.GetLeftPart(UriPartial.Authority);
                }

                token = tokenProvider?.GetToken(url);
                _lastToken = (token, DateTime.Now);
            }
            else
            {
                token = _lastToken.token;
            }
            if (!string.IsNullOrEmpty(token))
            {
                _HttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            return _HttpClient;
        }

        private async Task<bool> _DownloadImageAsync(IServiceProvider serviceProvider)
        {
            try
            {
                var client = CreateHttpClient(serviceProvider, ImageUrl);
                // The shared cache returns a local file for the url; the client factory makes it
                // use the client prepared above.
                var res = await DownloadCache.Instance.DownloadAsync(ImageUrl, new DownloadCacheArgs() { ClientFactory = () => client }).ConfigureAwait(false);
                if (!res.IsValid)
                {
                    return false;
                }

                using (var stream = File.OpenRead(res.Filename))
                {
                    _spriteImage = DrawingFactory.CreateBitmap(stream);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Errors are traced and reported instead of thrown; false tells the caller that no
                // image was loaded.
                TraceHelper.TraceAndReportError(ex, true, true);
                return false;
            }
        }

        private async Task<bool> _DownloadSpriteDefsAsync(IServiceProvider serviceProvider)
        {
            try
            {
                var client = CreateHttpClient(serviceProvider, JsonUrl);
                var res = await DownloadCache.Instance.DownloadAsync(JsonUrl, new DownloadCacheArgs() { ClientFactory = () => client }).ConfigureAwait(false);
                if (!res.IsValid)
                {
                    return false;
                }

                var text = File.ReadAllText(res.Filename, Encoding.UTF8);
                if (text != null)
                {
                    // Maps each icon name to its position and size on the sheet.
                    _spriteDefs = JsonConvert.DeserializeObject<Dictionary<string, SpriteDef>>(text);
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
                return false;
            }
            return true;
        }

        private IImage GetSpriteImage(IServiceProvider serviceProvider)
        {
            if (_spriteImage != null)
            {
                return _spriteImage;
            }

            if (_downloadImageStarted)
            {
                return _spriteImage;
            }

            _downloadImageStarted = true;
            // Blocks the calling thread until the download finishes; the download's own awaits use
            // ConfigureAwait(false), so its continuations do not need the caller's context while
            // it waits.
            _DownloadImageAsync(serviceProvider).ConfigureAwait(false).GetAwaiter().GetResult();
            
            return _spriteImage;
        }

        /// <summary>
        /// Copies the given rectangle of the sheet into a new transparent bitmap of the same size,
        /// with the region drawn at the bitmap's top left corner.
        /// </summary>
        private IImage GetPartial(Rectangle bereich)
        {
            var res = DrawingFactory.CreateBitmap(_spriteImage, bereich.Width, bereich.Height);
            using (var g = DrawingFactory.CreateGraphics(res))
            {
                g.Clear(Color.Transparent);
                g.DrawImage(_spriteImage, new Rectangle(Point.Empty, res.Size), bereich, GraphicsUnit.Pixel);
            }

            return res;
        }

        private Rectangle GetBereich(string name, IServiceProvider serviceProvider)
        {

            // Loads the index lazily on the first lookup, after the sheet, and only once.
            if (_spriteDefs == null && !_downloadSpriteDefStarted)
            {
                _downloadSpriteDefStarted = true;
                _DownloadSpriteDefsAsync(serviceProvider).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            if (_spriteDefs == null)
            {
                // An empty rectangle means no icon: the index failed to load or has no entry for
                // this name.
                return Rectangle.Empty;
            }

            if (!_spriteDefs.TryGetValue(name, out var def))
            {
                return Rectangle.Empty;
            }

            return new Rectangle(def.X, def.Y, def.Width, def.Height);
        }

        public IImage GetImage(string iconName, IServiceProvider serviceProvider)
        {
            // Loads the sheet first and then the index, so a missing sheet means the index is
            // never requested; the factory returns null when either step fails.
            return NameToImage.GetOrCreateItem(iconName, () =>
            {
                var spriteImage = GetSpriteImage(serviceProvider);
                if (spriteImage == null)
                {
                    return null;
                }
                var bereich = GetBereich(iconName, serviceProvider);

                if (bereich.IsEmpty)
                {
                    return null;
                }

                var partialImage = GetPartial(bereich);
                return partialImage;
            });
        }
    }
}
