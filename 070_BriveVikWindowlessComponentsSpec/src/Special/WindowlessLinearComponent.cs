using System;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special
{
	/// <summary>
	/// A component defined by two end points (a line, an arrow). The points are in the
	/// coordinates of the parent, like <see cref="WindowlessComponent.Location"/>; the location
	/// is the box around them. Moving or resizing the box moves the points with it.
	/// </summary>
	public class WindowlessLinearComponent : WindowlessComponent, ILinearComponent
	{
		private PointF m_startPoint;
		private PointF m_endPoint = new PointF(1, 1);
		private int m_nIgnoreResize;

		public WindowlessLinearComponent()
		{
		}

		public PointF StartPoint
		{
			get { return m_startPoint; }
			set
			{
				if (m_startPoint == value)
					return;
				RaisePropertyChanged(nameof(StartPoint), m_startPoint, value);
				Invalidate();
				m_startPoint = value;
				SetLocationByEndPoints(0f);
				Invalidate();
			}
		}

		public PointF EndPoint
		{
			get { return m_endPoint; }
			set
			{
				if (m_endPoint == value)
					return;
				RaisePropertyChanged(nameof(EndPoint), m_endPoint, value);
				Invalidate();
				m_endPoint = value;
				SetLocationByEndPoints(0f);
				Invalidate();
			}
		}

		/// <summary>Direction of the line from start to end point, in radians.</summary>
		public float Angle
		{
			get { return (float)Math.Atan2(m_endPoint.Y - m_startPoint.Y, m_endPoint.X - m_startPoint.X); }
		}

		/// <summary>
		/// Lets derived components widen the box around the end points (e.g. by the line width).
		/// </summary>
		protected virtual RectangleF AlterEnpointDeterminedGstv(RectangleF gstv)
		{
			return gstv;
		}

		/// <summary>
		/// Sets the location to the box around the end points, widened by
		/// <paramref name="inflate"/> on every side.
		/// </summary>
		public void SetLocationByEndPoints(float inflate)
		{
			RectangleF r = RectangleF.FromLTRB(
				Math.Min(m_startPoint.X, m_endPoint.X), Math.Min(m_startPoint.Y, m_endPoint.Y),
				Math.Max(m_startPoint.X, m_endPoint.X), Math.Max(m_startPoint.Y, m_endPoint.Y));
			if (inflate != 0f)
				r.Inflate(inflate, inflate);
			r = AlterEnpointDeterminedGstv(r);
			m_nIgnoreResize++;
			try
			{
				Location = new ParallelogramF(r);
			}
			finally
			{
				m_nIgnoreResize--;
			}
		}

		/// <summary>
		/// The first box (an element inserted at a point or into a frame) takes the end points along from the
		/// unit box their defaults lie in: the line runs along its diagonal.
		/// </summary>
		protected override void OnLocationInitialize(ParallelogramF sizeNew)
		{
			base.OnLocationInitialize(sizeNew);
			if (m_nIgnoreResize > 0)
				return;
			Matrix m = new ParallelogramF(new RectangleF(0, 0, 1, 1)).GetTransformation(sizeNew);
			m_startPoint = m_startPoint.TransformPoint(m);
			m_endPoint = m_endPoint.TransformPoint(m);
		}

		/// <summary>
		/// A box moved or resized from outside carries the end points along.
		/// </summary>
		protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
		{
			base.OnResize(sizeOld, sizeNew);
			if (m_nIgnoreResize > 0 || sizeOld == null || sizeNew == null)
				return;
			if (sizeOld.Width == 0 || sizeOld.Height == 0)
				return;
			Matrix m = sizeOld.GetTransformation(sizeNew);
			m_startPoint = m_startPoint.TransformPoint(m);
			m_endPoint = m_endPoint.TransformPoint(m);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("StartX", m_startPoint.X);
			helper.WriteAttributeString("StartY", m_startPoint.Y);
			helper.WriteAttributeString("EndX", m_endPoint.X);
			helper.WriteAttributeString("EndY", m_endPoint.Y);
			helper.WriteBaseClass(base.WriteXml);
		}

		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			m_startPoint = new PointF(helper.GetAttribute("StartX", m_startPoint.X), helper.GetAttribute("StartY", m_startPoint.Y));
			m_endPoint = new PointF(helper.GetAttribute("EndX", m_endPoint.X), helper.GetAttribute("EndY", m_endPoint.Y));
			m_nIgnoreResize++;
			try
			{
				helper.ReadElements(base.ReadXml);
			}
			finally
			{
				m_nIgnoreResize--;
			}
		}
	}
}
