/*
 * Yields the area keys of a report and builds a heading for each key. Keys come from the report's
 * Gebietsfilter when it is set, otherwise from every virtual child of the controlling layer. A
 * heading is the first non-empty macro-expanded text of a visible report header, else the map
 * element's key and name, else the key itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// Mache ein EMSimpleReport Konfiguration iterierbar
    /// </summary>
	public class EMSimpleReportAreaFilter : IEnumerable<string>
	{
		private EMSimpleReport report;
		public EMSimpleReportAreaFilter(EMSimpleReport report)
		{
			this.report = report;
		}
		#region Funktionen

		/// <summary>
		/// Liefert einen Überschrift für einen Kartenbereich
		/// </summary>
		public string GetInstanceHeaderText(string key)
		{
			// A key outside a set filter throws ArgumentException, and a key the layer does not
			// hold throws ArgumentOutOfRangeException, before any header is touched.
			IVirtualChildProvidingLayer layer = (IVirtualChildProvidingLayer)report.ControllingLayer;
			if (report.Gebietsfilter != null && !report.Gebietsfilter.Contains(key))
			{
				throw new ArgumentException();
			}

			if (!layer.ContainsVChild((object)key))
			{
				throw new ArgumentOutOfRangeException();
			}
			// Headers are tried in the order FindByType returns them, and the first non-empty
			// expansion wins.
			foreach (EMReportHeader header in BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<EMReportHeader>(report.WindowlessComponent, false))
			{
				if (header.Visible)
				{
					// ExpandMacros writes its result into Text, so the template is saved here and
					// restored in finally, which leaves the header unchanged for the next key.
					var oldtext = header.Text;
					try
					{
						header.ExpandMacros(report.IterationController, key);
						if (!string.IsNullOrEmpty(header.Text))
						{
							return header.Text;
						}
					}
					finally
					{
						header.Text = oldtext;
					}
				}
			}
			var nextObject = layer.GetVChild((object)key);
			if (nextObject is MapObjectWrapper)
			{
				var wrapper = (MapObjectWrapper)nextObject;
				if (wrapper.Element is BriveVik.Maps.Providers.INameProperty)
				{
					var nameprop = (BriveVik.Maps.Providers.INameProperty)wrapper.Element;
					if (!string.IsNullOrEmpty(nameprop.Name))
					{
						// For example, element key 12 with the name Nord gives "12 Nord".
						return String.Format("{0} {1}", wrapper.ElementKey, nameprop.Name);
					}
				}
			}
			return key;
		}
		#endregion
		#region IEnumerable<string> Members

		IEnumerator<string> IEnumerable<string>.GetEnumerator()
		{
			// Because this is an iterator, the filter check runs when enumeration starts, not when
			// GetEnumerator is called.
			IVirtualChildProvidingLayer layer = report.ControllingLayer as IVirtualChildProvidingLayer;
			if (report.Gebietsfilter == null)
			{
				for (int n = 0; n < layer.VChildCount; n++) { 
					yield return ((IVirtualChild)layer.GetVChild(n)).Key.ToString();
				}
			}
			else
			{
				foreach (string s in report.Gebietsfilter)
				{
					yield return s;
				}
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<string>)this).GetEnumerator();
		}

		#endregion
	}
}
