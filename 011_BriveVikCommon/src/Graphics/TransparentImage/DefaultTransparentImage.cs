/*
 * Registers embedded circle metafiles in the global image cache and hands out one shared default
 * transparent image that refers to them. The static constructor stores one picture under a
 * resource-supplied name, and another under "Kreis.emf" and, if that file exists in the symbol
 * folder, under its full path. The constructor sets FileName to the first cache key, so resolving
 * the name through the cache finds the embedded picture instead of a file.
 */
namespace BriveVik.Common.Graphics.TransparentImage
{
    public class DefaultTransparentImage : TransparentImage
    {
        static DefaultTransparentImage s_instance = null;
        static string s_defFileName;
        static string s_oldDefFileName;
        /// <summary>
        /// Runs before the first use of Instance or the constructor, so the cache entries exist
        /// before any instance's FileName is looked up.
        /// </summary>
        static DefaultTransparentImage()
        {
            s_defFileName = Properties.Resources.CaptionKreisMitRand;
            s_oldDefFileName = "Kreis.emf";

            Drawing.Imaging.IMetafile img = Drawing.Factories.Instance.CreateMetafile(Properties.Resources.KreisMitRand);
            GlobalImageCache.PutImage(s_defFileName, img);

            InitOldDefaultTransparentImage();
        }

        private static void InitOldDefaultTransparentImage()
        {
            Drawing.Imaging.IMetafile img = Drawing.Factories.Instance.CreateMetafile(Properties.Resources.MagentaKreis);
            GlobalImageCache.PutImage(s_oldDefFileName, img);
            // Because GetImage checks the cache first, this entry makes lookups of the on-disk
            // file return the embedded picture rather than load the file.
            string oldPathString = System.IO.Path.Combine(GarlaRio.CommonPaths.SymbolPath, "Kreis.emf");
            if (System.IO.File.Exists(oldPathString))
            {
                GlobalImageCache.PutImage(oldPathString, img);
            }
        }

        public static TransparentImage Instance
        {
            get
            {
                // Created on the first read and reused afterwards.
                if (s_instance == null)
                {
                    s_instance = new DefaultTransparentImage();
                }
                return s_instance;
            }
        }

        public DefaultTransparentImage() : base()
        {
            this.FileName = s_defFileName;
            this.LocalizedDescription = Properties.Resources.Kreis;
            this.EmbedPicture = true;
            this.ColorizeMode = ColorizeMode.ReplaceOne;
        }
    }
}
