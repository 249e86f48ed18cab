/*
 * Serves as the abstract base for factories that create windowless components and insert them into
 * a WindowlessContainer, and lets the factory itself be passed around as a
 * System.Windows.Forms.IDataObject. Each instance holds an initial root rectangle and a
 * measurement-target rectangle, both copied from static defaults. GetDefaultRootLocation and
 * GetDefaultRootSize fill in whatever is still unset from the target container. Finish restores
 * both rectangles to the static defaults once creation is done. The IDataObject members answer for
 * the factory's own format and otherwise forward to InnerObject when that is itself an
 * IDataObject.
 */
using System;
using System.Collections.Generic;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Common.Utilities;
using BriveVik.WindowlessComponents.Special.TypeConverter;

namespace BriveVik.WindowlessComponents.Special.Special
{
    public abstract class ElementFactory : System.Windows.Forms.IDataObject
    {
		private static RectangleF s_defInitalRootLocation = new RectangleF(0, 0, 200, 200);
		private static RectangleF s_defInitalMeasurementTgtLocation = new RectangleF(0, 0, 2, 2);
		/// <summary>
		/// Public and mutable, but read only once, when s_defInitalAnchor is initialized below.
		/// </summary>
		public static Anchor DefaultAnchor = Anchor.None;
		/// <summary>
		/// Copied from DefaultAnchor at type initialization, so later assignments to DefaultAnchor
		/// do not reach it; DefaultInitalAnchor is the way to change it.
		/// </summary>
		private static Anchor s_defInitalAnchor = DefaultAnchor;

		public SizeF Delta { get => m_Delta; set => m_Delta = value; }
		/// <summary>
		/// The container is cast to WindowlessComponent, so it must also be one.
		/// </summary>
		public virtual PointF GetDefaultRootLocation(WindowlessContainer ce)
		{
			// A location of (0,0) counts as unset and is replaced by the container's root origin.
			if ((InitalRootLocation.Location == PointF.Empty))
			{
				var rl = InitalRootLocation;
				rl.Location = ((WindowlessComponent)ce).RootLocation.Origin;
				// Storing the origin back makes later calls return it without reading the
				// container again, until Finish restores the default.
				InitalRootLocation = rl;
			}

			return InitalRootLocation.Location;
		}
		/// <summary>
		/// Returns a size scaled from the measurement target only while the root size still equals
		/// the static default size; any other size, or a container without a Control or
		/// MeasurementTarget, gives InitalRootLocation.Size unchanged.
		/// </summary>
		public virtual SizeF GetDefaultRootSize(WindowlessContainer ce)
		{
			if ((((WindowlessComponent)ce).Control != null) && (((WindowlessComponent)ce).Control.MeasurementTarget != null))
			{
				if (InitalRootLocation.Size == s_defInitalRootLocation.Size)
				{
					var wc = ((WindowlessComponent)ce).Control.MeasurementTarget as WindowlessComponent;
					// Only the first matrix element is read, and it scales both width and height.
					// Example: a 2 x 2 measurement rectangle with Elements[0] = 1.5 gives a 3 x 3
					// size.
					var scale = wc.CompositeTransform.Elements[0];
					var imtl = InitalMeasurementTgtLocation;

					return new SizeF(imtl.Width * scale, imtl.Height * scale);
				}
			}
			return InitalRootLocation.Size;
		}
		public virtual SizeF GetDefaultMeasurementTgtSize(WindowlessContainer ce)
		{
			return InitalMeasurementTgtLocation.Size;
		}

		protected SizeF m_Delta = (SizeF)new Size(0, 0);

		#region Factory-Methods
		public abstract Object Create(WindowlessComponentFactory factory);
        public abstract bool CanInsertInto(WindowlessContainer ce);
        public abstract bool Insert(WindowlessComponent wc, WindowlessContainer ce);
        public abstract bool Insert(WindowlessComponent wc, WindowlessContainer ce, PointF Origin);
        public abstract bool Insert(WindowlessComponent wc, WindowlessContainer ce, ParallelogramF Rect);
        public abstract bool CreateAndInsert(WindowlessContainer ce);
        public abstract bool CreateAndInsert(WindowlessContainer ce, PointF Origin);
        public abstract bool CreateAndInsert(WindowlessContainer ce, ParallelogramF par);

		#endregion
        #region Anpassung der Property-Architektur

        public bool UseInitialLocationOnly { get { return m_UseInitalLocationOnly; } set { m_UseInitalLocationOnly = value; } }
        private bool m_UseInitalLocationOnly = false;

        public bool UseInitialSizeOnly { get { return m_UseInitalSizeOnly; } set { m_UseInitalSizeOnly = value; } }
        private bool m_UseInitalSizeOnly = false;

		public static RectangleF DefaultInitalRootLocation { get { return s_defInitalRootLocation; } set { s_defInitalRootLocation = value; } }

		/// <summary>
		/// Initialized from the static default when the instance is constructed, so a later change
		/// to DefaultInitalRootLocation affects only new instances and resets done by Finish.
		/// </summary>
		protected RectangleF m_InitalRootLocation = s_defInitalRootLocation;
		public virtual RectangleF InitalRootLocation { get { return m_InitalRootLocation; } set { m_InitalRootLocation = value; } }

		public static RectangleF DefaultInitalMeasurementTgtLocation { get { return s_defInitalMeasurementTgtLocation; } set { s_defInitalMeasurementTgtLocation = value; } }
		protected RectangleF m_InitalMeasurementTgtLocation = s_defInitalMeasurementTgtLocation;
		public virtual RectangleF InitalMeasurementTgtLocation { get { return m_InitalMeasurementTgtLocation; } set { m_InitalMeasurementTgtLocation = value; } }

		public static Anchor DefaultInitalAnchor { get { return s_defInitalAnchor; } set { s_defInitalAnchor = value; } }
		public abstract Type GetInnerType();

        public abstract Object InnerObject { get; set; }

        /// <summary>
        /// Writes the backing fields directly rather than the virtual properties, so overrides of
        /// InitalRootLocation or InitalMeasurementTgtLocation are bypassed. A value set for one
        /// creation therefore lasts until this call.
        /// </summary>
        public virtual void Finish(Object[] createdObjects)
        {
			m_InitalRootLocation = s_defInitalRootLocation;
			m_InitalMeasurementTgtLocation = s_defInitalMeasurementTgtLocation;

			// Logs the concrete subclass name, not ElementFactory.
			Services.Telemetry.LogAction("ElementFactory", new Dictionary<string, string>() { { "Type", this.GetType().FullName } });
        }
		#endregion

		/// <summary>
		/// Gives the base type's name for every subclass, which is the same string the IDataObject
		/// members use as this object's format.
		/// </summary>
		public override string ToString()
        {
            return typeof(ElementFactory).ToString();
        }

        #region IDataObject Members
        /// <summary>
        /// The factory answers for its own type through TypeHelpers.MatchType. Any other format
        /// goes to InnerObject if that is an IDataObject, and otherwise the result is null.
        /// </summary>
        object System.Windows.Forms.IDataObject.GetData(Type format)
        {
            if (TypeHelpers.MatchType(this.GetType(), format))
                return this;
            else if (this.InnerObject is System.Windows.Forms.IDataObject)
                return ((System.Windows.Forms.IDataObject)this.InnerObject).GetData(format);
            else
                return null;
        }

        object System.Windows.Forms.IDataObject.GetData(string format)
        {
            // String formats match only the exact ElementFactory type name, so a subclass name
            // string is forwarded to InnerObject rather than answered here.
            if (format == typeof(ElementFactory).ToString())
                return this;
            else if (this.InnerObject is System.Windows.Forms.IDataObject)
                return ((System.Windows.Forms.IDataObject)this.InnerObject).GetData(format);
            else
                return null;
        }

        /// <summary>
        /// autoConvert is ignored; the same holds for the other autoConvert overloads.
        /// </summary>
        object System.Windows.Forms.IDataObject.GetData(string format, bool autoConvert)
        {
            return ((System.Windows.Forms.IDataObject)this).GetData(format);
        }

        bool System.Windows.Forms.IDataObject.GetDataPresent(Type format)
        {
            if (TypeHelpers.MatchType(this.GetType(), format))
                return true;
            else if (this.InnerObject is System.Windows.Forms.IDataObject)
                return ((System.Windows.Forms.IDataObject)this.InnerObject).GetDataPresent(format);
            else
                return false;
        }

        bool System.Windows.Forms.IDataObject.GetDataPresent(string format)
        {
            if (format == typeof(ElementFactory).ToString())
                return true;
            else if (this.InnerObject is System.Windows.Forms.IDataObject)
                return ((System.Windows.Forms.IDataObject)this.InnerObject).GetDataPresent(format);
            else
                return false;
        }

        bool System.Windows.Forms.IDataObject.GetDataPresent(string format, bool autoConvert)
        {
            return ((System.Windows.Forms.IDataObject)this).GetDataPresent(format);
        }

        /// <summary>
        /// The factory's own format comes first, followed by any formats of the inner object.
        /// </summary>
        string[] System.Windows.Forms.IDataObject.GetFormats()
        {
            List<string> str = new List<string>();
            str.Add(typeof(ElementFactory).ToString());
            if (this.InnerObject is System.Windows.Forms.IDataObject)
                str.AddRange(((System.Windows.Forms.IDataObject)this.InnerObject).GetFormats());
            return str.ToArray();
        }

        string[] System.Windows.Forms.IDataObject.GetFormats(bool autoConvert)
        {
            return ((System.Windows.Forms.IDataObject)this).GetFormats();
        }

        /// <summary>
        /// Data cannot be added: every SetData overload throws.
        /// </summary>
        void System.Windows.Forms.IDataObject.SetData(object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void System.Windows.Forms.IDataObject.SetData(Type format, object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void System.Windows.Forms.IDataObject.SetData(string format, object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void System.Windows.Forms.IDataObject.SetData(string format, bool autoConvert, object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
    }
}
