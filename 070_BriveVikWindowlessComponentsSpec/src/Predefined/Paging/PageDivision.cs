/*
 * Splits a logical page area into a grid of overlapping physical pages: it counts the columns and
 * rows needed and finds where each page starts. GetPageCols and GetPageRows walk across the
 * logical bounds one physical page at a time. After each page they step back by both margins plus
 * the overlap. GetPageCount multiplies the two counts, and GetPagetTopLeft maps a page index onto
 * that grid row by row. LogicalPageSettings is only read when PhysicalPageSettings is set.
 */
using BriveVik.Common.Logging;
using BriveVik.Common.Printing;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Paging
{
	public class PageDivision
	{
		private DeviceIndependentPageSettings m_physicalPageSettings = null;
		private DeviceIndependentPageSettings m_logicalPageSettings = null;
		/// <summary>
		/// Starts at 2.0 in both directions and is added to the page margins, so it is read in the
		/// same unit as the page settings.
		/// </summary>
		private SizeF m_overlap = new SizeF(2.0f, 2.0f);

		public PageDivision()
		{
		}

		public PageDivision(DeviceIndependentPageSettings physicalPageSettings, DeviceIndependentPageSettings logicalPageSettings, SizeF overlap)
		{
			PhysicalPageSettings = physicalPageSettings;
			LogicalPageSettings = logicalPageSettings;
			Overlap = overlap;
		}

		public DeviceIndependentPageSettings PhysicalPageSettings
		{
			get
			{
				return m_physicalPageSettings;
			}
			set
			{
				m_physicalPageSettings = value;
			}
		}

		public DeviceIndependentPageSettings LogicalPageSettings
		{
			get
			{
				return m_logicalPageSettings;
			}
			set
			{
				m_logicalPageSettings = value;
			}
		}

		public SizeF Overlap
		{
			get
			{
				return m_overlap;
			}
			set
			{
				m_overlap = value;
			}
		}

		/// <summary>
		/// Without physical page settings a single column is assumed; GetPageRows likewise
		/// assumes a single row.
		/// </summary>
		public int GetPageCols()
		{
			if(PhysicalPageSettings == null)
			{
				return 1;
			}
			TraceHelper.Assert(PhysicalPageSettings.Unit == DeviceIndependentPageSettings.MeasurementUnit.Inch, false);
			// Example with logical bounds 0..20, page width 8.5, margins 0.5 each and overlap 2
			// (net step back 3): spanLeft becomes 8.5, 14, 19.5 and 25, so the method returns 4
			// columns.
			float spanLeft = LogicalPageSettings.OuterBounds.Left;
			float spanRightNet = PhysicalPageSettings.Margins[DeviceIndependentPageSettings.Sides.Right]
				                     +
				                     PhysicalPageSettings.Margins[DeviceIndependentPageSettings.Sides.Left]
				                     +
				                     m_overlap.Width;
			int colCount = 0;

			while(spanLeft < LogicalPageSettings.OuterBounds.Right)
			{
				spanLeft += PhysicalPageSettings.OuterBounds.Width;
				colCount++;

				// A page that ends within 0.1 of the logical right edge counts as covering it, so
				// a tiny leftover strip does not add a column.
				if(spanLeft >= (LogicalPageSettings.OuterBounds.Right - 0.1f))
				{
					break;
				}
				spanLeft -= spanRightNet;
			}
			return (colCount);
		}

		public int GetPageRows()
		{
			if(PhysicalPageSettings == null)
			{
				return 1;
			}
			float spanTop = LogicalPageSettings.OuterBounds.Top;
			float spanBottomNet = PhysicalPageSettings.Margins[DeviceIndependentPageSettings.Sides.Bottom]
				                      +
				                      PhysicalPageSettings.Margins[DeviceIndependentPageSettings.Sides.Top]
				                      +
				                      m_overlap.Height;
			int rowCount = 0;

			// The test is <= here but < for columns, so a logical area of zero height still gives
			// 1 row while one of zero width gives 0 columns.
			while(spanTop <= LogicalPageSettings.OuterBounds.Bottom)
			{
				spanTop += PhysicalPageSettings.OuterBounds.Height;
				rowCount++;

				if(spanTop >= (LogicalPageSettings.OuterBounds.Bottom - 0.1f))
				{
					break;
				}
				spanTop -= spanBottomNet;
			}
			return (rowCount);
		}

		public int GetPageCount()
		{
			return GetPageCols() * GetPageRows();
		}

		/// <summary>
		/// Pages are numbered row by row: with 4 columns, n = 5 gives col 1, row 1. The step is the
		/// inner page size minus the overlap, measured from the logical top-left. A column count of
		/// 0 makes the modulo throw DivideByZeroException.
		/// </summary>
		public PointF GetPagetTopLeft(int n)
		{
			float wReq = PhysicalPageSettings.InnerBounds.Width - m_overlap.Width;
			float hReq = PhysicalPageSettings.InnerBounds.Height - m_overlap.Height;
			int col = n % GetPageCols();
			int row = n / GetPageCols();
			float leftMargin = LogicalPageSettings.OuterBounds.Left;
			float topMargin = LogicalPageSettings.OuterBounds.Top;
			return new PointF(leftMargin + (col * wReq), topMargin + (row * hReq));
		}
	}
}
