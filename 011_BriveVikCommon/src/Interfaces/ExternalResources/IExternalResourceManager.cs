/*
 * Describes external resources a document depends on, such as files, fonts, software and internet
 * access, each by a type text and a resource text. Files compare by name without regard to case
 * and supply an icon for the file; the generic kinds compare by their two texts. The font kind
 * tries once to load a shared icon through reflection and caches the result for all instances.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
namespace BriveVik.Common.Interfaces.ExternalResources
{
    public class ExternalFileResource : IExternalResource , IIconProvider
    {
        string m_filename;

        public ExternalFileResource(string filename)
        {
            m_filename = filename;
        }
        public override string ToString()
        {
            return string.Format("{0} \"{1}\"", TypeDescription, m_filename);
        }
        public string TypeDescription
        {
            get { return BriveVik.Common.ExternalResources_Resources.Datei; }
        }
        public string ResourceDescription
        {
            get { return m_filename; }
        }
        public string Filename
        {
            get { return m_filename; }
        }
        /// <summary>
        /// Hashes the lower-cased name so it agrees with Equals; a null filename hashes as 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (m_filename == null)
                return 0;
            return m_filename.ToLowerInvariant().GetHashCode();
        }
        /// <summary>
        /// Case-insensitive via ToLowerInvariant, so "C:\A.TXT" equals "c:\a.txt"; two null names
        /// are equal, one null is not.
        /// </summary>
        public override bool Equals(object obj)
        {
            var r = obj as ExternalFileResource;
            if (r == null)
            {
                return false;
            }
            if (m_filename == null && r.m_filename == null)
            {
                return true;
            }
            if (m_filename == null || r.m_filename == null)
            {
                return false;
            }
            return m_filename.ToLowerInvariant().Equals(r.m_filename.ToLowerInvariant());
        }
        #region IIconProvider Members

        /// <summary>
        /// The icon comes from the drawing factory in the args, at the requested size.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            return args.DrawingFactory.GetBitmapIconForFile(m_filename, args.Size);
        }

        #endregion
    }
    public class ExternalGenericResource : IExternalResource
    {
        string m_typeDescription;
        string m_description;


        public ExternalGenericResource(string typeDescription , string resourceDescription)
        {
            m_description = resourceDescription;
            m_typeDescription = typeDescription;
        }
        /// <summary>
        /// z.B."Schriftart"
        /// </summary>
        public string TypeDescription
        {
            get { return m_typeDescription; }
        }
        /// <summary>
        /// z.B. den FontFamily-Namen, z.B. "Arial"
        /// </summary>
        public string ResourceDescription
        {
            get { return m_description; }
        }
        /// <summary>
        /// A null description hashes as 0, as Equals treats nulls as comparable.
        /// </summary>
        public override int GetHashCode()
        {
            return (m_description == null ? 0 : m_description.GetHashCode())
                ^ (m_typeDescription == null ? 0 : m_typeDescription.GetHashCode()) 
      ;
        }
        /// <summary>
        /// Compares both texts case-sensitively and ignores the runtime type, so subclasses with
        /// identical texts are equal, while a file resource is never equal to these.
        /// </summary>
        public override bool Equals(object obj)
        {
            ExternalGenericResource r = obj as ExternalGenericResource;
            if (r == null)
            {
                return false;
            }
            return (
                object.Equals(m_typeDescription, r.m_typeDescription)
                && object.Equals(m_description, r.m_description)
                );
        }
    }
    /// <summary>
    /// The type text is fixed to the software label; only the description varies.
    /// </summary>
    public class ExternalSoftwareResource : ExternalGenericResource
    {
        #region Konstruktor
        public ExternalSoftwareResource(string resourceDescription)
            : base(BriveVik.Common.ExternalResources_Resources.Software, resourceDescription)
        {
        }
        #endregion
    }
    public class ExternalFontResource : ExternalGenericResource, IIconProvider
    {
        #region Konstruktor
        public ExternalFontResource(string resourceDescription)
            : base(BriveVik.Common.ExternalResources_Resources.Schriftart, resourceDescription)
        {
        }

        /// <summary>
        /// A null font is described by a fixed fallback name instead of failing.
        /// </summary>
        static string GetDescription(Font f)
        {
            if (f != null)
            {
                return f.Name;
            }
            return "Unbekannte Schriftart";
        }
        public ExternalFontResource(Font f)
            : base(BriveVik.Common.ExternalResources_Resources.Schriftart, GetDescription(f))
        { 
        }


        /// <summary>
        /// Shared by all font resources: the cached icon and whether loading may still be tried.
        /// </summary>
        static IImage m_iconFont = null;
        static bool s_tryGetIcon = true;
        #endregion
        #region IIconProvider Members

        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            // Only the first call attempts loading; later calls return the cached icon, which
            // stays null if that attempt failed.
            if (!s_tryGetIcon)
            {
                return m_iconFont;
            }
            // Cleared before the attempt, so a failure or exception is never retried.
            s_tryGetIcon = false;
            if (m_iconFont == null)
            {
                try
                {
                    // Resolved by name at run time, so this assembly needs no reference to the
                    // controls assembly; a missing type or method returns null.
                    var T = Type.GetType("BriveVik.Common.Controls.PrintDialogs.IconExtractor, BriveVik.Common.Controls");
                    if (T == null)
                    {
                        return null;
                    }
                    var m = T.GetMethod("ExtractIconFromExe");
                    if (m == null)
                    {
                        return null;
                    }
                    // Calls the static extractor with the shell library name, a flag and an index,
                    // and wraps a returned System.Drawing.Icon as a bitmap for this drawing layer.
                    var o = m.Invoke(null, new object[] { "Shell32.dll", true, 74});
                    var f = o as System.Drawing.Icon;
                    if (f != null)
                    {
                        m_iconFont = new BriveVik.Drawing.Winforms.WFBitmap(f.ToBitmap());
                    }
                }
                catch
                {
                }

            }

            return m_iconFont;
        }

        #endregion
    }
    public class ExternalInternetResource : ExternalGenericResource
    {
        #region Konstruktor
        /// <summary>
        /// Both texts are fixed, so all instances are equal.
        /// </summary>
        public ExternalInternetResource()
            : base(BriveVik.Common.ExternalResources_Resources.Internet, BriveVik.Common.ExternalResources_Resources.EsMuessenDatenAusDemInternetVerfuegbarSein)
        {
        }
        #endregion
    }
}
