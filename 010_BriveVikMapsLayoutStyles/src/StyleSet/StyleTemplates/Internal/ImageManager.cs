/*
 * Resolves image references from style expressions to cache entries and makes sure the matching
 * image is in GlobalImageCache. ResolveImageSource classifies a string as a well-known symbol
 * (Resource), an absolute non-file URI (Remote) or a file path (File), and fills in the file name
 * and cache key. EnsureImage then loads the image according to that type, taking relative paths
 * against SymbolPath. ToImageSource turns a full path inside the symbol directory back into a
 * relative path or a well-known symbol name. One shared instance is used through Instance.
 */
using System;

using BriveVik.Common;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.ExternalResources;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using GarlaRio = BriveVik.Common.GarlaRio;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal
{
    internal class ImageManager
    {
        /// <summary>
        /// Output of ResolveImageSource and input of EnsureImage; ImageCacheKey is the key under
        /// which the image is stored in GlobalImageCache.
        /// </summary>
        public class ImageSourceInfo
        {
            public string Filename { get; set; }
            public string ImageCacheKey { get; set; }
            public ImageTypes ImageType { get; set; }
        }


        private ImageManager()
        {
            SymbolPath = GarlaRio.CommonPaths.SymbolPath;
        }

        public static ImageManager Instance { get; } = new ImageManager();

        #region SymbolsDir
        /// <summary>
        /// Read from the common paths in the constructor and read again on every ToImageSource
        /// call, so a changed symbol directory is picked up there.
        /// </summary>
        public string SymbolPath { get; private set; }

        #endregion SymbolsDir

        public enum ImageTypes { File, Remote, Resource }

        #region EnsureImage
        // ensure that on this machine, the file is downloaded and is cached
        public void EnsureImage(ImageSourceInfo imageSourceInfo)
        {
            // Any entry already in the cache ends the call, including the downloading placeholder
            // and the error image, so a pending or failed image is not requested again.
            if (GlobalImageCache.GetImage(imageSourceInfo.ImageCacheKey) != null)
                return;


            if (imageSourceInfo.ImageType == ImageTypes.Remote)
            {
                var task = ExternalImageManager.Instance.GetImageAsync(imageSourceInfo.Filename);

                // A task that has already finished is stored directly, without a placeholder.
                if (task.IsCompleted)
                {
                    // task has completed
                    var rslt = task.Result;
                    GlobalImageCache.PutImage(imageSourceInfo.ImageCacheKey, rslt);
                }
                else
                {
                    // While the download runs, the placeholder stands in the cache; the
                    // continuation below replaces it with the downloaded image or, on a null
                    // result, with the error image.
                    GlobalImageCache.PutImage(
                            imageSourceInfo.ImageCacheKey,
                            TransparentImage.DownloadingIndicator);

                    task.ContinueWith(
                        result =>
                        {
                            if (result.Result != null)
                            {
                                GlobalImageCache.PutImage(
                                    imageSourceInfo.ImageCacheKey,
                                    result.Result);
                            }
                            else
                            {
                                SetAsErrorImage(imageSourceInfo);
                            }
                        });
                }
            }
            else if (imageSourceInfo.ImageType == ImageTypes.File)
            {
                try
                {
                    string p = imageSourceInfo.Filename;
                    // A relative file name is taken against SymbolPath, which matches the relative
                    // form that ResolveImageSource produces for files inside the symbol directory.
                    if (!System.IO.Path.IsPathRooted(p))
                        p = System.IO.Path.Combine(SymbolPath, p);
                    // Only FileNotFoundException is turned into the error image; any other
                    // exception from creating the image propagates to the caller.
                    var img = Factories.Instance.CreateImage(p);
                    GlobalImageCache.PutImage(
                        imageSourceInfo.ImageCacheKey,
                        img);
                }
                catch (System.IO.FileNotFoundException)
                {
                    SetAsErrorImage(imageSourceInfo);
                }
            }
            else if (imageSourceInfo.ImageType == ImageTypes.Resource)
            {
                // we expect this image to be in the GlobalImageCache already; no ensurance necessary...

                TraceHelper.Assert(
                    GlobalImageCache.GetImage(imageSourceInfo.ImageCacheKey) != null,
                    "Verwendung eines ImageCacheKey, der nicht im globalen ImageCache enthalten ist.");
            }

        }

        //
        // damit wird erkenntlich gemacht, dass gesuchte grafiken offensichtlich nicht verfuegbar sind

        private void SetAsErrorImage(ImageSourceInfo imageSourceInfo)
        {
            // The exception is only built to be passed to the trace, not thrown. Afterwards the
            // key maps to the default image, which also keeps EnsureImage from trying again.
            var yo = new System.IO.FileNotFoundException(imageSourceInfo.Filename);
            TraceHelper.TraceError(yo, true);
            GlobalImageCache.PutImage(
                            imageSourceInfo.ImageCacheKey,
                            TransparentImage.DefaultImage);

        }
        #endregion EnsureImage

        #region Resolution

        public ImageSourceInfo ResolveImageSource(string imageSourceExpressionResult, bool hasBorder)
        {
            ImageSourceInfo isi = new ImageSourceInfo();
            // File is the default type; only the two branches below change it.
            isi.ImageType = ImageTypes.File;

            // 1.construct an image out of a well known symbol  
            WellKnownSymbols enumerableSymbol = WellKnownSymbolsExtensions.FromString(imageSourceExpressionResult);
            if (enumerableSymbol != WellKnownSymbols.None)
            {
                // The cache key depends on hasBorder, so a symbol with a border and the same
                // symbol without one are separate entries.
                isi.ImageCacheKey = enumerableSymbol.ToImageCacheEntryName(hasBorder);
                isi.Filename = "WNS_" + isi.ImageCacheKey + ".emf";
                isi.ImageType = ImageTypes.Resource;
            }
            // 2.treat expressionresult as a local or remote filepath
            else if (Uri.IsWellFormedUriString(imageSourceExpressionResult, UriKind.Absolute))
            {
                try
                {
                    var uri = new Uri(imageSourceExpressionResult);
                    isi.Filename = imageSourceExpressionResult;
                    // A file URI keeps the File type, with its full URI string as both name and
                    // key; any other absolute URI is Remote.
                    if (!uri.IsFile)
                    {
                        isi.ImageType = ImageTypes.Remote;
                    }
                    isi.ImageCacheKey = imageSourceExpressionResult;
                }
                catch (Exception)
                {
                    // Null is returned only when the Uri constructor throws;
                    // ImageSerializer.WriteImage checks for it.
                    return null;
                }
            }
            else // !!!path may be relative!!!
            {
                // The path is first made absolute and then passed to ToImageSource, which shortens
                // it again. A relative input inside the symbol directory ends up as its path
                // relative to SymbolPath, or as a well-known symbol name if it matches one. A path
                // outside SymbolPath stays full.
                if (!System.IO.Path.IsPathRooted(imageSourceExpressionResult))
                {
                    imageSourceExpressionResult = System.IO.Path.Combine(SymbolPath, imageSourceExpressionResult);
                }

                // maybe it is a wll known symbol so substitute it
                imageSourceExpressionResult = ImageManager.Instance.ToImageSource(imageSourceExpressionResult);

                isi.Filename = imageSourceExpressionResult;
                isi.ImageCacheKey = imageSourceExpressionResult;
            }

            return isi;
        }


        public string ToImageSource(string imageFileName)
        {
            // Null, empty and whitespace input is returned unchanged.
            if (string.IsNullOrWhiteSpace(imageFileName))
                return imageFileName;

            SymbolPath = GarlaRio.CommonPaths.SymbolPath;

            // bail out if the filepath lies outside the symbol directory
            if (!RelativePath.IsSubpathOf(SymbolPath, imageFileName))
                return imageFileName;

            String relativePath = RelativePath.GetRelativePathFromFullPath(SymbolPath, imageFileName);
            // if we have a well known symbol path, we use the enum string representation instead
            // of writing its path
            var enumerableSymbol = WellKnownSymbolsExtensions.TryGetEquivalentWellKnownSymbol(relativePath);
            if (enumerableSymbol != WellKnownSymbols.None)
            {
                return WellKnownSymbolsExtensions.ToString(enumerableSymbol);
            }
            // otherwise we use the path relative to the symbol directory
            else
            {
                return relativePath;
            }
        }

        #endregion Resolution
    }
}
