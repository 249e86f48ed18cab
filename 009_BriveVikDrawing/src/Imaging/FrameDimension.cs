/*
 * Identifies a frame dimension of a multi-frame image by a Guid, with shared instances for time,
 * resolution and page. Equality and hash code depend only on the Guid, so a FrameDimension built
 * from the same Guid as a shared one equals it.
 */
using System;

namespace BriveVik.Drawing.Imaging
{
    /// <summary>
    /// A frame dimension of a multi-frame image, identified by its GDI+ Guid; mirrors
    /// System.Drawing.Imaging.FrameDimension.
    /// </summary>
    public class FrameDimension
    {
        /// <summary>
        /// Created once each and handed out by the static properties, so repeated reads return the
        /// same instance.
        /// </summary>
        private static readonly FrameDimension time = new FrameDimension(new Guid("{6aedbd6d-3fb5-418a-83a6-7f45229dc872}"));
        private static readonly FrameDimension resolution = new FrameDimension(new Guid("{84236f7b-3bd3-428f-8dab-4ea1439ca315}"));
        private static readonly FrameDimension page = new FrameDimension(new Guid("{7462dc86-6180-4c7e-8e3f-ee7333a7a483}"));

        private readonly Guid guid;

        public FrameDimension(Guid guid)
        {
            this.guid = guid;
        }

        public Guid Guid
        {
            get { return guid; }
        }

        public static FrameDimension Time
        {
            get { return time; }
        }

        public static FrameDimension Resolution
        {
            get { return resolution; }
        }

        public static FrameDimension Page
        {
            get { return page; }
        }

        public override bool Equals(object o)
        {
            var format = o as FrameDimension;
            return format != null && guid == format.guid;
        }

        public override int GetHashCode()
        {
            return guid.GetHashCode();
        }

        /// <summary>
        /// Checks the three shared instances in turn; any other Guid prints as [FrameDimension:
        /// guid].
        /// </summary>
        public override string ToString()
        {
            if (Equals(time)) return "Time";
            if (Equals(resolution)) return "Resolution";
            if (Equals(page)) return "Page";
            return "[FrameDimension: " + guid + "]";
        }
    }
}
