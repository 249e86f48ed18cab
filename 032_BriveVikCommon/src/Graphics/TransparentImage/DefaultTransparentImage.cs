/*
 * Registers the built-in circle images in the global image cache when the type is first used, and
 * supplies a shared default transparent image that refers to the current circle. The static
 * constructor fills the cache before any instance exists, so the FileName set by the constructor
 * already has a cached image behind it.
 */
using System.IO;
using BriveVik.Drawing.Imaging;
using BriveVik.Common.GarlaRio;

namespace BriveVik.Common.Graphics.TransparentImage
{
    public class DefaultTransparentImage : TransparentImage
    {
        static DefaultTransparentImage()
        {
            s_instance = null;

            s_defFileName = Properties.Resources.CaptionKreisMitRand;
            s_oldDefFileName = "Kreis.emf";

            // This image is stored under the resource caption, the same name that the constructor
            // assigns to FileName.
            IMetafile img = BriveVik.Drawing.Factories.Instance.CreateMetafile(Properties.Resources.KreisMitRand);
            GlobalImageCache.PutImage(s_defFileName, img);

            InitOldDefaultTransparentImage();
        }

        /// <summary>
        /// The older magenta circle is cached under its bare file name. If the file also exists in
        /// the symbol folder, the same image object is cached under that full path as well.
        /// </summary>
        private static void InitOldDefaultTransparentImage()
        {
            IMetafile img = BriveVik.Drawing.Factories.Instance.CreateMetafile(Properties.Resources.MagentaKreis);
            GlobalImageCache.PutImage(s_oldDefFileName, img);

            string fileName = Path.Combine(CommonPaths.SymbolPath, "Kreis.emf");
            if(File.Exists(fileName))
            {
                GlobalImageCache.PutImage(fileName, img);
            }
        }

        private static DefaultTransparentImage s_instance;

        private static string s_defFileName;
        private static string s_oldDefFileName;

        public static TransparentImage Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards.
                if(s_instance == null)
                {
                    s_instance = new DefaultTransparentImage();
                }
                return s_instance;
            }
        }


        /// <summary>
        /// The constructor is public, so instances other than the shared one can be created.
        /// </summary>
        public DefaultTransparentImage()
        {
            this.FileName = s_defFileName;
            this.LocalizedDescription = Properties.Resources.Kreis;
            this.EmbedPicture = true;
            this.ColorizeMode = ColorizeMode.ReplaceOne;
        }
    }


}
