/*
 * Prepares report pages for controllers whose page n is element n. PreparePage moves the report
 * map's viewport onto the element's bounds, converted to map coordinates and widened, and records
 * an undo action. RestorePage runs the recorded actions in reverse order. Only one preparation may
 * be outstanding at a time, and a counter tracks it.
 */
using System;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	/// <summary>
	/// Seitenaufbereitung für die elementbasierten Iterationssteuerungen
	/// (<see cref="GeographicLayerIterationController"/>, <see cref="VirtualChildLayerController"/>):
	/// Seite n ist Element n; beim Aufbereiten wird der Kartenausschnitt des Reports auf das Element
	/// gesetzt, beim Freigeben zurückgestellt.
	/// </summary>
	internal class ElementPageSupport
	{
		/// <summary>
		/// This is 0 or 1 in practice, because PreparePage refuses to run while it is above zero.
		/// </summary>
		private int m_nActivePreparations;

		public int LastPreparedPageIndex { get; private set; } = -1;

		public IOuputState PreparePage(IIterationController controller, PreparePageArgs args,
			Func<uint, RectangleF> getElementBounds, Func<GeographicArea, Matrix> getMatrixToMap)
		{
			if (m_nActivePreparations > 0)
				throw new InvalidOperationException("Es wurde bereits eine aufbereitete Seite geliefert. Diese muss zunächst freigegeben werden.");
			if (args.PageIndex < 0 || args.PageIndex >= controller.Count)
				throw new IndexOutOfRangeException("n");

			m_nActivePreparations++;
			Veränderungen v = new Veränderungen();
			try
			{
				// If the report is not map-based, or has no iteration area, the viewport stays
				// unchanged, but the page still counts as prepared.
				GeographicArea ga = (args.GetReport(controller) as IMapBasedReport)?.IterationArea;
				if (ga != null)
				{
					RectangleF rect = getElementBounds((uint)args.PageIndex);
					if (!rect.IsEmpty)
					{
						Matrix toMap = getMatrixToMap(ga);
						if (toMap != null)
							rect = rect.TransformRect(toMap);
						// 5 % Rand auf jeder Seite, damit das Element nicht am Rand klebt.
						rect.Inflate(rect.Width / 20f, rect.Height / 20f);
						// The old viewport is captured before being replaced, so restoring brings
						// it back. For example, bounds of 200 × 100 become 220 × 110 after the
						// inflate above.
						ParallelogramF oldViewport = ga.Viewport;
						v.Aktionen.Add(() => { ga.Viewport = oldViewport; });
						ga.Viewport = new ParallelogramF(rect);
					}
				}
			}
			catch (Exception)
			{
				// On failure, RestorePage undoes whatever was already changed and releases the
				// counter before the exception is rethrown.
				RestorePage(new RestorePageArgs(v));
				LastPreparedPageIndex = -1;
				throw;
			}
			LastPreparedPageIndex = args.PageIndex;
			return v;
		}

		public void RestorePage(RestorePageArgs args)
		{
			if (m_nActivePreparations <= 0)
				throw new InvalidOperationException("Es wurde keine aufbereitete Seite angefordert. Daher kann nichts freigegeben werden.");
			m_nActivePreparations--;
			LastPreparedPageIndex = -1;
			// The counter drops before the state is checked, so a wrong state still releases the
			// preparation.
			if (!(args.OuputState is Veränderungen v))
				throw new ArgumentException();
			foreach (Action a in Enumerable.Reverse(v.Aktionen))
				a();
		}
	}
}
