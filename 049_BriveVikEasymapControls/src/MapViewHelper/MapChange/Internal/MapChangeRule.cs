/*
 * Maps one browse path (source) to another (destination). Each side has a mask that by default
 * covers the physical map and physical layer parts.
 */
using BriveVik.Maps.Providers.Browsing;
using System.Diagnostics;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal
{
    [DebuggerDisplay("MapChangeRule: Source={source}, Destination={destination}")]
    internal class MapChangeRule : System.IComparable
    {
        public BrowseResultPath source;
        public BrowseResultPath destination;
        public BrowseResugaltaTix.BrowseResultPathParts sourceMask = BrowseResugaltaTix.BrowseResultPathParts.PhysicalMap | BrowseResugaltaTix.BrowseResultPathParts.PhysicalLayer;
        public BrowseResugaltaTix.BrowseResultPathParts destinationMask = BrowseResugaltaTix.BrowseResultPathParts.PhysicalMap | BrowseResugaltaTix.BrowseResultPathParts.PhysicalLayer;
        public object extendedInfos;
        /// <summary>
        /// Orders rules by the text of their source paths and assumes obj is another MapChangeRule.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.source.HttpEncodedString.CompareTo(((MapChangeRule)obj).source.HttpEncodedString);
        }
        /// <summary>
        /// Equality and the hash code use only the source, so two rules with the same source count
        /// as equal, and hash to the same bucket, whatever their destinations. Changing one of
        /// these two methods without the other would break lookups in hashed collections.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.source.Equals(((MapChangeRule)obj).source);
        }
        public override int GetHashCode()
        {
            return this.source.GetHashCode();
        }
        public override string ToString()
        {
            return string.Format("MapChangeRule: Source={0}, Destination={1}", this.source, this.destination);
        }
        /// <summary>
        /// Compares source and destination with the == operator of BrowseResultPath.
        /// </summary>
        public bool IsIdentity
        {
            get
            {
                return this.source == this.destination;
            }
        }
    }

}
