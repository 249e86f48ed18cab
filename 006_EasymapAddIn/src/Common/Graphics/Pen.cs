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

        internal Pen(BriveVik.Drawing.Pen pen) { InternalPen = pen; }

        /// <summary>
        /// Pen bound to a property by name, including non-public ones; m_Pen stays null in this
        /// form.
        /// </summary>
        internal Pen(object obj, string propertyName)
        {
            m_Object = obj;
            m_PropertyName = propertyName;
        }
        /// <summary>
        /// Looked up by reflection on every access, so replacing the pen on the owner is seen at
        /// once; an unknown property name fails at access time.
        /// </summary>
        internal BriveVik.Drawing.Pen InternalPen {
            get {
                if (m_Object != null)
                    return (BriveVik.Drawing.Pen)m_Object.GetType().GetProperty(m_PropertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(m_Object, null);
                else
                    return m_Pen;
            }

            set {
                if (m_Object != null)
                    m_Object.GetType().GetProperty(m_PropertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(m_Object, value, null);
                else
                    m_Pen = value;
            }
        }

        #region IPen Members

        /// <summary>
        /// These members act on m_Pen directly, not on InternalPen.
        /// </summary>
        public PenAlignment Alignment {
            get { return (PenAlignment)m_Pen.Alignment; }
            set { m_Pen.Alignment = (BriveVik.Drawing.Drawing2D.PenAlignment)value; }
        }

        public string HTMLColor {
            get { return BriveVik.Common.Graphics.ColorHelper.ConvertColorToString(m_Pen.Color); }
            set { m_Pen.Color = BriveVik.Common.Graphics.ColorHelper.ConvertStringToColor(value); }
        }

        public int ARGBColor {
            get { return m_Pen.Color.ToArgb(); }
            set { m_Pen.Color = BriveVik.Drawing.Color.FromArgb(value); }
        }

        /// <summary>
        /// Converted on each access; the getter yields a GDI+ copy, so changing it later does not
        /// touch the pen.
        /// </summary>
        public System.Drawing.Color Color {
            get { return m_Pen.Color.ToGDI(); }
            set { m_Pen.Color = value.FromGDI(); }
        }

        public float[] CompoundArray {
            get { return m_Pen.CompoundArray; }
            set { m_Pen.CompoundArray = value; }
        }

        public System.Drawing.Drawing2D.CustomLineCap CustomEndCap {
            get { return m_Pen.CustomEndCap.ToGDI(); }
            set { m_Pen.CustomEndCap = value.FromGDI(); }
        }

        public System.Drawing.Drawing2D.CustomLineCap CustomStartCap {
            get { return m_Pen.CustomStartCap.ToGDI(); }
            set { m_Pen.CustomStartCap = value.FromGDI(); }
        }

        public DashCap DashCap {
            get { return (DashCap)m_Pen.DashCap; }
            set { m_Pen.DashCap = (BriveVik.Drawing.Drawing2D.DashCap)value; }
        }

        public float DashOffset {
            get { return m_Pen.DashOffset; }
            set { m_Pen.DashOffset = value; }
        }

        public float[] DashPattern {
            get { return m_Pen.DashPattern; }
            set { m_Pen.DashPattern = value; }
        }

        public DashStyle DashStyle {
            get { return (DashStyle)m_Pen.DashStyle; }
            set { m_Pen.DashStyle = (BriveVik.Drawing.Drawing2D.DashStyle)value; }
        }

        public LineCap EndCap {
            get { return (LineCap)m_Pen.EndCap; }
            set { m_Pen.EndCap = (BriveVik.Drawing.Drawing2D.LineCap)value; }
        }

        public LineJoin LineJoin {
            get { return (LineJoin)m_Pen.LineJoin; }
            set { m_Pen.LineJoin = (BriveVik.Drawing.Drawing2D.LineJoin)value; }
        }

        public float MiterLimit {
            get { return m_Pen.MiterLimit; }
            set { m_Pen.MiterLimit = value; }
        }

        public PenType PenType { get { return (PenType)m_Pen.PenType; } }

        public LineCap StartCap {
            get { return (LineCap)m_Pen.StartCap; }
            set { m_Pen.StartCap = (BriveVik.Drawing.Drawing2D.LineCap)value; }
        }

        /// <summary>
        /// Setting converts the wrapper to the BriveVik matrix it holds, so the pen shares that
        /// matrix with the wrapper.
        /// </summary>
        public Matrix Transform {
            get { return (Matrix)m_Pen.Transform; }
            set { m_Pen.Transform = value; }
        }

        public float Width {
            get { return m_Pen.Width; }
            set { m_Pen.Width = value; }
        }

        #endregion IPen Members
    }
}
