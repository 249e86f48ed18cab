/*
 * Reads and writes the segment colour tables and the segment attribute display settings of a
 * street view through COM interop. get_SegmentColors returns three native colour tables and a
 * shared count. The helper exposes the inner and outer tables, passes the third through unchanged
 * on writes, and frees all three with FreeCoTaskMem after each call. The single-entry accessors
 * build on the whole-array ones, so each is a fresh round trip to the view. The attribute settings
 * cover only the five codes in RelevantAttributeCodes and carry visibility and display colour; the
 * view keeps its other values as they are.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using KERNELLib;
using BriveVik.PTVConnector.mapserver.special;

namespace BriveVik.PTVConnector.mapserver.special.FeatureProperties
{
	public class StreetLayerHelper
	{
		private IStreetView m_pStreetView;
		/// <summary>
		/// GetSegmentAttributeSettings queries these codes in this order, and the returned array
		/// follows the same order.
		/// </summary>
		private ESegmentAttributeCode[] RelevantAttributeCodes = new ESegmentAttributeCode[]
		{
			ESegmentAttributeCode.CODE_SPEED_HIGH,
			ESegmentAttributeCode.CODE_SPEED_INTER,
			ESegmentAttributeCode.CODE_SPEED_LOW,
			ESegmentAttributeCode.CODE_V_PASS,
			ESegmentAttributeCode.CODE_V_PASSINV
		};

		public StreetLayerHelper(IStreetView streetView)
		{
			m_pStreetView = streetView;
		}

		/// <summary>
		/// Fetches all three tables only to learn the count, then frees them.
		/// </summary>
		public int GetNumColors()
		{
			IStreetViewInterop streetView = m_pStreetView as IStreetViewInterop;
			if (streetView == null)
				throw new InvalidOperationException("m_pStreetView implementiert IStreetViewInterop nicht");
			IntPtr pInnerColors = IntPtr.Zero, pOuterColors = IntPtr.Zero, pInnerColors2 = IntPtr.Zero;
			int colorCount = 0;
			streetView.get_SegmentColors(out pInnerColors, out pOuterColors, out pInnerColors2, ref colorCount);
			Marshal.FreeCoTaskMem(pInnerColors);
			Marshal.FreeCoTaskMem(pOuterColors);
			Marshal.FreeCoTaskMem(pInnerColors2);
			return colorCount;
		}

		public Color GetInnerColor(int n)
		{
			// An n outside the table throws IndexOutOfRangeException from the array access.
			return this.GetInnerColors()[n];
		}

		public void SetInnerColor(int n, Color c)
		{
			Color[] colors = this.GetInnerColors();

			// Checks n against a second fetch of the count; SetInnerColors then fetches the tables
			// a third time and writes the whole inner table back.
			if (n < 0 || n >= this.GetNumColors())
				throw new IndexOutOfRangeException("n");

			colors[n] = c;
			this.SetInnerColors(colors);
		}

		public Color[] GetInnerColors()
		{
			return GetColors(true);
		}

		public void SetInnerColors(Color[] cs)
		{
			SetColors(cs, true);
		}

		public Color GetOuterColor(int n)
		{
			return this.GetOuterColors()[n];
		}

		public void SetOuterColor(int n, Color c)
		{
			Color[] colors = this.GetOuterColors();

			if (n < 0 || n >= this.GetNumColors())
				throw new IndexOutOfRangeException("n");

			colors[n] = c;
			this.SetOuterColors(colors);
		}

		public Color[] GetOuterColors()
		{
			return GetColors(false);
		}

		public void SetOuterColors(Color[] cs)
		{
			SetColors(cs, false);
		}

		private Color[] GetColors(bool bInner)
		{
			IStreetViewInterop streetView = m_pStreetView as IStreetViewInterop;
			if (streetView == null)
				throw new InvalidOperationException("m_pStreetView implementiert IStreetViewInterop nicht");
			IntPtr pInnerColors = IntPtr.Zero, pOuterColors = IntPtr.Zero, pInnerColors2 = IntPtr.Zero;
			int colorCount = 0;
			streetView.get_SegmentColors(out pInnerColors, out pOuterColors, out pInnerColors2, ref colorCount);

			Color[] retVal = new Color[colorCount];
			for (int i = 0; i < colorCount; i++)
			{
				// Entries are 32-bit OLE colours at a 4-byte stride; with colorCount 3, the loop
				// reads offsets 0, 4 and 8 of the chosen table.
				int nOleColor = Marshal.ReadInt32((bInner ? pInnerColors : pOuterColors), i * Marshal.SizeOf(typeof(uint)));
				retVal[i] = ColorTranslator.FromOle(nOleColor);
			}

			Marshal.FreeCoTaskMem(pInnerColors);
			Marshal.FreeCoTaskMem(pOuterColors);
			Marshal.FreeCoTaskMem(pInnerColors2);

			return retVal;
		}

		private void SetColors(Color[] cs, bool bInner)
		{
			IStreetViewInterop streetView = m_pStreetView as IStreetViewInterop;
			if (streetView == null)
				throw new InvalidOperationException("m_pStreetView implementiert IStreetViewInterop nicht");
			IntPtr pInnerColors = IntPtr.Zero, pOuterColors = IntPtr.Zero, pInnerColors2 = IntPtr.Zero;
			int colorCount = 0;
			streetView.get_SegmentColors(out pInnerColors, out pOuterColors, out pInnerColors2, ref colorCount);

			// Writes at most colorCount entries; extra colours are dropped, and if cs is short the
			// remaining entries keep their current colours.
			for (int i = 0; i < Math.Min(colorCount, cs.Length); i++)
			{
				int oleColor = ColorTranslator.ToOle(cs[i]);
				Marshal.WriteInt32((bInner ? pInnerColors : pOuterColors), i * Marshal.SizeOf(typeof(uint)), oleColor);
			}

			// put_SegmentColors takes all three tables, so the edited table goes back together
			// with the untouched one of inner and outer and the unchanged third table.
			streetView.put_SegmentColors(pInnerColors, pOuterColors, pInnerColors2, colorCount);
			Marshal.FreeCoTaskMem(pInnerColors);
			Marshal.FreeCoTaskMem(pOuterColors);
			Marshal.FreeCoTaskMem(pInnerColors2);
		}
		#region Anzeigeeigenschaften der segmentattribute

		private MapServerStreetLayer.SegmentAttributeDisplaySetting GetSettingFromlayer(IStreetViewREConfig svc, ESegmentAttributeCode code)
		{
			// Only visibility and colour are kept; symbol size, pen width and the other values
			// read from the view are dropped.
			MapServerStreetLayer.SegmentAttributeDisplaySetting mssads = new MapServerStreetLayer.SegmentAttributeDisplaySetting();
			mssads.SegmentCode = code;

			double symbolSize;
			bool visible;
			uint oleColor;
			byte auxBehind;
			bool visibleByScale;
			double penWidth;
			svc.get_SegmentAttributeView(mssads.SegmentCode, out visible, out symbolSize);
			svc.get_SegmentAttributeLine(mssads.SegmentCode, out oleColor, out auxBehind, out visibleByScale, out penWidth);
			mssads.Visible = visible;
			// The uint from the view is cast to int with its 32 bits kept in the default unchecked
			// context, since FromOle is called with an int.
			mssads.DisplayColor = ColorTranslator.FromOle((int)oleColor);

			return mssads;
		}

		/// <summary>
		/// Liefert die gewünschten Einstellungen zurück.
		/// </summary>
		public MapServerStreetLayer.SegmentAttributeDisplaySetting[] GetSegmentAttributeSettings()
		{
			IStreetViewREConfig svc = (m_pStreetView as IStreetViewREConfig);
			// A view without IStreetViewREConfig yields an empty array rather than null.
			if (svc == null) return (new MapServerStreetLayer.SegmentAttributeDisplaySetting[] { });
			List<MapServerStreetLayer.SegmentAttributeDisplaySetting> retVal = new List<MapServerStreetLayer.SegmentAttributeDisplaySetting>();

			foreach (ESegmentAttributeCode esacOne in RelevantAttributeCodes)
			{
				MapServerStreetLayer.SegmentAttributeDisplaySetting sads = GetSettingFromlayer(svc, esacOne);
				if (sads != null)
					retVal.Add(sads);
			}

			return retVal.ToArray();
		}

		public void SetSegmentAttributeSettings(MapServerStreetLayer.SegmentAttributeDisplaySetting[] settings)
		{
			IStreetViewREConfig svc = (m_pStreetView as IStreetViewREConfig);
			bool visible;
			uint oleColor;
			byte auxBehind;
			bool visibleByScale;
			double symbolSize;
			double penWidth;
			if (svc == null)
				return;
			// Null or empty settings return before any call to the view.
			if (settings == null || settings.Length == 0)
				return;
			for (int i = 0; i < settings.Length; i++)
			{
				MapServerStreetLayer.SegmentAttributeDisplaySetting mssads = settings[i];
				// Reads the current values first so the view keeps its symbol size, pen width,
				// auxBehind and visibleByScale; only visibility and colour are replaced.
				svc.get_SegmentAttributeView(mssads.SegmentCode, out visible, out symbolSize);
				svc.get_SegmentAttributeLine(mssads.SegmentCode, out oleColor, out auxBehind, out visibleByScale, out penWidth);
				visible = mssads.Visible;
				oleColor = (uint)ColorTranslator.ToOle(mssads.DisplayColor);
				svc.put_SegmentAttributeView(mssads.SegmentCode, visible, symbolSize);
				svc.put_SegmentAttributeLine(mssads.SegmentCode, oleColor, auxBehind, visibleByScale, penWidth);
			}
		}
		#endregion
	}
}
