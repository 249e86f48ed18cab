/*
 * Wraps a file path as an external resource. The type description comes from a resources class,
 * and both the resource description and Filename return the path given to the constructor. An icon
 * is requested from the drawing factory carried in the icon arguments. Equality and hashing both
 * lower-case the path with the invariant culture, so two instances whose paths differ only in
 * letter case are equal and hash alike.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using System;

namespace BriveVik.Common.Interfaces.ExternalResources
{
    /// <summary>
    /// A filename as extrenal resource.
    /// </summary>
    public class ExternalFileResource : IExternalResource, IIconProvider
    {
        /// <summary>
        /// Set only by the constructor and never checked, so it may be null; the equality and hash
        /// code below handle that case.
        /// </summary>
        private string m_filename;

        /// <summary>
        /// Create fileresource from the specified filename.
        /// </summary>
        public ExternalFileResource(string filename)
        {
            m_filename=filename;
        }
        
        /// <see cref="Object.ToString"/>
        public override string ToString()
        {
            return String.Format("{0} \"{1}\"",TypeDescription,m_filename);
        }

        #region IExternalResource Members

        /// <see cref="IExternalResource.TypeDescription"/>
        public string TypeDescription
        {
            get
            {
                return  ExternalResources_Resources.Datei;
            }
        }

        /// <see cref="IExternalResource.ResourceDescription"/>
        public string ResourceDescription
        {
            get
            {
                return m_filename;
            }
        }

        #endregion

        /// <summary>
        /// The absolut filename.
        /// </summary>
        public string Filename
        {
            get
            {
                return m_filename;
            }
        }

        /// <summary>
        /// Hash of the filename, ignoring case.
        /// </summary>
        public override int GetHashCode()
        {
            if (m_filename==null)
                return 0;
            // Lower-casing here matches the comparison in Equals, so "A.TXT" and "a.txt" give the
            // same hash, as equal objects must.
            return m_filename.ToLowerInvariant().GetHashCode();
        }

        /// <see cref="Object.Equals"/>
        public override bool Equals(object obj)
        {
            ExternalFileResource oth=obj as ExternalFileResource;
            if (oth==null)
                return false;
            // Two null paths count as equal, while exactly one null path means not equal; this
            // also keeps ToLowerInvariant from being called on null.
            if (m_filename==null && oth.m_filename==null) 
                return true;
            if (m_filename==null || oth.m_filename==null) 
                return false;
            return m_filename.ToLowerInvariant().Equals(oth.m_filename.ToLowerInvariant());
        }
        #region IIconProvider Members

        /// <summary>
        /// Returns the icon for the specified file.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            // The path and size are passed straight to the factory, so args and its DrawingFactory
            // must not be null.
            return args.DrawingFactory.GetBitmapIconForFile(m_filename,args.Size);
        }

        #endregion
    }
}
