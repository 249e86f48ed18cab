/*
 * Exposes a BriveVik pen to COM with GDI+-typed properties, converting colors, caps and enums on
 * each access. Every property goes through InternalPen. That either returns the pen held in a
 * field or, when an owner object and property name were given, reads the pen from that owner by
 * reflection each time. A pen replaced on the owner is therefore picked up on the next access.
 * Enum properties cast by numeric value between the GDI+ and BriveVik enums, so both must keep
 * matching values.
 */
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;
using BriveVik.Drawing.Winforms;

// ReSharper disable CheckNamespace
namespace Easymap.AddIn.Common.Graphics
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// A pen either owns its BriveVik pen or reads and writes it through a named property on
    /// another object.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IPen))]
    public sealed class Pen : BaseObject, IPen
    {
        BriveVik.Drawing.Pen m_Pen;
        object m_Object;
        string m_PropertyName;

        /// <summary>
        /// Goes through the InternalPen setter, which stores into m_Pen because m_Object is still
        /// null.
        /// </summary>
        internal Pen(BriveVik.Drawing.Pen pen) { InternalPen = pen; }

        /// <summary>
        /// In bound mode m_Pen stays unused and every access resolves propertyName on obj at run
        /// time. A renamed property is only noticed when a member of this pen is used.
        /// </summary>
        internal Pen(object obj, string propertyName)
        {
            m_Object = obj;
            m_PropertyName = propertyName;
        }
        internal BriveVik.Drawing.Pen InternalPen {
            get {
                // A non-null owner selects bound mode. The lookup covers public and non-public
                // instance properties of the owner's runtime type. If no property has that name,
                // GetProperty yields null and the call throws NullReferenceException.
                if (m_Object != null)
                    return (BriveVik.Drawing.Pen)m_Object.GetType().GetProperty(m_PropertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(m_Object, null);
                else
                    return m_Pen;
            }

            set {
                // In bound mode, assigning replaces the pen on the owner through its property
                // setter instead of keeping it here.
                if (m_Object != null)
                    m_Object.GetType().GetProperty(m_PropertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(m_Object, value, null);
                else
                    m_Pen = value;
            }
        }

        #region IPen Members

        /// <summary>
        /// These members act on InternalPen, so they serve both the owned and the bound pen.
        /// </summary>
        public PenAlignment Alignment {
            get { return (PenAlignment)InternalPen.Alignment; }
            set { InternalPen.Alignment = (BriveVik.Drawing.Drawing2D.PenAlignment)value; }
        }

        public string HTMLColor {
            // Color text goes through ColorHelper in both directions, so the accepted formats
            // depend on ConvertStringToColor.
            get { return BriveVik.Common.Graphics.ColorHelper.ConvertColorToString(InternalPen.Color); }
            set { InternalPen.Color = BriveVik.Common.Graphics.ColorHelper.ConvertStringToColor(value); }
        }

        public int ARGBColor {
            // A packed 32-bit ARGB value, as Color.ToArgb and FromArgb define it, for COM clients
            // that pass colors as integers.
            get { return InternalPen.Color.ToArgb(); }
            set { InternalPen.Color = BriveVik.Drawing.Color.FromArgb(value); }
        }

        public System.Drawing.Color Color {
            get { return InternalPen.Color.ToGDI(); }
            set { InternalPen.Color = value.FromGDI(); }
        }

        public float[] CompoundArray {
            get { return InternalPen.CompoundArray; }
            set { InternalPen.CompoundArray = value; }
        }

        public System.Drawing.Drawing2D.CustomLineCap CustomEndCap {
            get { return InternalPen.CustomEndCap.ToGDI(); }
            set { InternalPen.CustomEndCap = value.FromGDI(); }
        }

        public System.Drawing.Drawing2D.CustomLineCap CustomStartCap {
            get { return InternalPen.CustomStartCap.ToGDI(); }
            set { InternalPen.CustomStartCap = value.FromGDI(); }
        }

        public DashCap DashCap {
            get { return (DashCap)InternalPen.DashCap; }
            set { InternalPen.DashCap = (BriveVik.Drawing.Drawing2D.DashCap)value; }
        }

        public float DashOffset {
            get { return InternalPen.DashOffset; }
            set { InternalPen.DashOffset = value; }
        }

        public float[] DashPattern {
            get { return InternalPen.DashPattern; }
            set { InternalPen.DashPattern = value; }
        }

        public DashStyle DashStyle {
            get { return (DashStyle)InternalPen.DashStyle; }
            set { InternalPen.DashStyle = (BriveVik.Drawing.Drawing2D.DashStyle)value; }
        }

        public LineCap EndCap {
            get { return (LineCap)InternalPen.EndCap; }
            set { InternalPen.EndCap = (BriveVik.Drawing.Drawing2D.LineCap)value; }
        }

        public LineJoin LineJoin {
            get { return (LineJoin)InternalPen.LineJoin; }
            set { InternalPen.LineJoin = (BriveVik.Drawing.Drawing2D.LineJoin)value; }
        }

        public float MiterLimit {
            get { return InternalPen.MiterLimit; }
            set { InternalPen.MiterLimit = value; }
        }

        public PenType PenType { get { return (PenType)InternalPen.PenType; } }

        public LineCap StartCap {
            get { return (LineCap)InternalPen.StartCap; }
            set { InternalPen.StartCap = (BriveVik.Drawing.Drawing2D.LineCap)value; }
        }

        /// <summary>
        /// Setting converts the wrapper to the BriveVik matrix it holds, so the pen shares that
        /// matrix with the wrapper.
        /// </summary>
        public Matrix Transform {
            // Each read wraps the pen's matrix in a new Matrix through the cast.
            get { return (Matrix)InternalPen.Transform; }
            set { InternalPen.Transform = value; }
        }

        public float Width {
            get { return InternalPen.Width; }
            set { InternalPen.Width = value; }
        }

        #endregion IPen Members
    }
}
