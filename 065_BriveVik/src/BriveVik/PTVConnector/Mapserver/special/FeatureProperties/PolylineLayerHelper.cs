/*
 * Reads and writes the per-entry tables of a polyline view through COM interop: entry types, pen
 * colours and brush colours, plus hatch colours, hatch styles and alpha values when the view
 * offers the extended interface. GetAspect and SetAspect each fetch all tables fresh from the view
 * into native buffers. They copy or overwrite only the table chosen by an ASPECT_ constant and
 * free every buffer with FreeCoTaskMem before returning; SetAspect writes the whole set back
 * first. The typed properties are thin wrappers, so each read or write is a full round trip and
 * nothing is cached.
 */
using System;
using System.Runtime.InteropServices;
using BriveVik.Drawing;
using KERNELLib;

namespace BriveVik.PTVConnector.mapserver.special.FeatureProperties
{
	public class PolylineLayerHelper
	{
		private IPolylineView m_pPolylineView;

		public PolylineLayerHelper(IPolylineView pPolylineView)
		{
			m_pPolylineView = pPolylineView;
		}

		/// <summary>
		/// Selectors passed to GetAspect and SetAspect; ASPECT_ENTRIES yields the entry count that
		/// all tables share.
		/// </summary>
		public const int ASPECT_TYPE = 0;
		public const int ASPECT_PENCOLOR = 1;
		public const int ASPECT_BRUSHCOLOR = 2;
		public const int ASPECT_HATCHCOLOR = 3;
		public const int ASPECT_HATCHSTYLE = 4;
		public const int ASPECT_ALPHABLEND = 5;
		public const int ASPECT_ENTRIES = 6;

		public int ColorCount
		{
			get
			{
				return (int)GetAspect(ASPECT_ENTRIES);
			}
		}

		public Color[] PenColors
		{
			get
			{
				// Returns a fresh copy, so changing its elements does not reach the view until the
				// array is assigned back through the setter.
				return (Color[])GetAspect(ASPECT_PENCOLOR);
			}
			set
			{
				// The value is ignored without error unless the array has exactly ColorCount
				// entries.
				SetAspect(ASPECT_PENCOLOR, value);
			}
		}

		public Color[] BrushColors
		{
			get
			{
				return (Color[])GetAspect(ASPECT_BRUSHCOLOR);
			}
			set
			{
				SetAspect(ASPECT_BRUSHCOLOR, value);
			}
		}

		public byte[] IDs
		{
			get
			{
				return (byte[])GetAspect(ASPECT_TYPE);
			}
		}

		/// <summary>
		/// Reads nLength 32-bit OLE colours laid out back to back, with entry i at byte offset i *
		/// 4; for example, entry 2 starts at offset 8. Nothing here checks the buffer size, so the
		/// caller must pass a buffer that holds at least nLength entries.
		/// </summary>
		private Color[] MarshalColorArray(IntPtr pColors, int nLength)
		{
			Color[] retVal = new Color[nLength];
			for (int i = 0; i < nLength; i++)
			{
				int nOleColor = System.Runtime.InteropServices.Marshal.ReadInt32(pColors, i * System.Runtime.InteropServices.Marshal.SizeOf(typeof(uint)));
				retVal[i] = ColorTranslator.FromOle(nOleColor);
			}
			return retVal;
		}

		/// <summary>
		/// Writes mColors.Length entries at the same 4-byte stride, so the buffer must hold at
		/// least that many; SetAspect calls it only after matching the length to the entry count.
		/// </summary>
		private void MarshalColorArray(IntPtr pColors, Color[] mColors)
		{
			for (int i = 0; i < mColors.Length; i++)
			{
				int oleColor = ColorTranslator.ToOle(mColors[i]);
				System.Runtime.InteropServices.Marshal.WriteInt32(pColors, i * System.Runtime.InteropServices.Marshal.SizeOf(typeof(uint)), oleColor);
			}
		}

		/// <summary>
		/// Liefert den Wert eines der Aspekte (z.B. ASPECT_TYPE).
		/// </summary>
		public object GetAspect(int nAspect)
		{
			// Farblisten holen
			IntPtr ppTypes = IntPtr.Zero;
			IntPtr ppBrushColor = IntPtr.Zero;
			IntPtr ppPenColor = IntPtr.Zero;
			IntPtr ppHatchColor = IntPtr.Zero;
			IntPtr ppHatchStyle = IntPtr.Zero;
			IntPtr ppAlphaBlend = IntPtr.Zero;
			int pnEntries = 0;
			object retVal = null;

			// Prefers the extended interface, which also delivers the hatch and alpha tables; the
			// plain interface fills only types, pen colours and brush colours.
			IPolylineView3Interop iPolylineView3 = m_pPolylineView as IPolylineView3Interop;
			IPolylineViewInterop iPolylineView = m_pPolylineView as IPolylineViewInterop;
			if (iPolylineView3 != null)
			{
				iPolylineView3.get_AreaProperties(
					out ppTypes,
					out ppPenColor,
					out ppBrushColor,
					out ppHatchColor,
					out ppHatchStyle,
					out ppAlphaBlend,
					ref pnEntries);
			}
			else if (iPolylineView != null)
			{
				// With this interface the hatch and alpha pointers stay zero, so those tables
				// are reported with default entries.
				iPolylineView.get_ColorEntries(
					out ppTypes,
					out ppPenColor,
					out ppBrushColor,
					ref pnEntries);
			}
			else
			{
				// Thrown before any buffer is requested, so nothing needs freeing on this path.
				throw new ArgumentException("m_pPolylineView");
			}

			// An nAspect outside 0 to 6 matches no case, and the method returns null.
			switch (nAspect)
			{
				case ASPECT_TYPE:
					byte[] types = new byte[pnEntries];
					Marshal.Copy(ppTypes, types, 0, pnEntries);
					retVal = types;
					break;
				case ASPECT_PENCOLOR:
					retVal = MarshalColorArray(ppPenColor, pnEntries);
					break;
				case ASPECT_BRUSHCOLOR:
					retVal = MarshalColorArray(ppBrushColor, pnEntries);
					break;
				case ASPECT_HATCHCOLOR:
					retVal = ppHatchColor != IntPtr.Zero ? MarshalColorArray(ppHatchColor, pnEntries) : new Color[pnEntries];
					break;
				case ASPECT_HATCHSTYLE:
					int[] hatcs = new int[pnEntries];
					if (ppHatchStyle != IntPtr.Zero)
						Marshal.Copy(ppHatchStyle, hatcs, 0, pnEntries);
					retVal = hatcs;
					break;
				case ASPECT_ALPHABLEND:
					double[] It = new double[pnEntries];
					if (ppAlphaBlend != IntPtr.Zero)
						Marshal.Copy(ppAlphaBlend, It, 0, pnEntries);
					else
					{
						for (int i = 0; i < It.Length; i++)
						{
							// Missing alpha tables are reported as 1.0 for every entry.
							It[i] = 1f;
						}
					}
					retVal = It;
					break;
				case ASPECT_ENTRIES:
					retVal = pnEntries;
					break;
			}

			// Every buffer is freed, including those the chosen case did not touch. Freeing
			// IntPtr.Zero does nothing, so the hatch and alpha pointers that the plain interface
			// leaves zero cause no error here.
			Marshal.FreeCoTaskMem(ppTypes);
			Marshal.FreeCoTaskMem(ppBrushColor);
			Marshal.FreeCoTaskMem(ppPenColor);
			Marshal.FreeCoTaskMem(ppHatchColor);
			Marshal.FreeCoTaskMem(ppHatchStyle);
			Marshal.FreeCoTaskMem(ppAlphaBlend);

			return retVal;
		}

		/// <summary>
		/// Ändert den Inhalt eines der Aspekte (z.B. ASPECT_TYPE).
		/// </summary>
		/// <param name="nAspect">Der geänderte Parameter.</param>
		/// <param name="wert">Der neue Wert.</param>
		private void SetAspect(int nAspect, object wert)
		{
			// Farblisten holen
			IntPtr ppTypes = IntPtr.Zero;
			IntPtr ppBrushColor = IntPtr.Zero;
			IntPtr ppPenColor = IntPtr.Zero;
			IntPtr ppHatchColor = IntPtr.Zero;
			IntPtr ppHatchStyle = IntPtr.Zero;
			IntPtr ppAlphaBlend = IntPtr.Zero;
			int pnEntries = 0;

			// Makes the same interface choice as GetAspect, and the write-back below goes through
			// that same interface, so the tables it fetched are the ones it puts back.
			IPolylineView3Interop iPolylineView3 = m_pPolylineView as IPolylineView3Interop;
			IPolylineViewInterop iPolylineView = m_pPolylineView as IPolylineViewInterop;
			if (iPolylineView3 != null)
			{
				iPolylineView3.get_AreaProperties(
					out ppTypes,
					out ppPenColor,
					out ppBrushColor,
					out ppHatchColor,
					out ppHatchStyle,
					out ppAlphaBlend,
					ref pnEntries);
			}
			else if (iPolylineView != null)
			{
				iPolylineView.get_ColorEntries(
					out ppTypes,
					out ppPenColor,
					out ppBrushColor,
					ref pnEntries);
			}
			else
			{
				throw new ArgumentException("m_pPolylineView");
			}

			// Aspekt ändern
			switch (nAspect)
			{
				case ASPECT_TYPE:
					// A wrong element type throws InvalidCastException, and a null value throws
					// NullReferenceException at Length. A length other than pnEntries leaves the
					// buffer as fetched, and it is still written back unchanged.
					byte[] types = (byte[])wert;
					if (types.Length == pnEntries)
						Marshal.Copy(types, 0, ppTypes, pnEntries);
					break;
				case ASPECT_PENCOLOR:
					Color[] penColors = (Color[])wert;
					if (penColors.Length == pnEntries)
						MarshalColorArray(ppPenColor, penColors);
					break;
				case ASPECT_BRUSHCOLOR:
					Color[] brushColors = (Color[])wert;
					if (brushColors.Length == pnEntries)
						MarshalColorArray(ppBrushColor, brushColors);
					break;
				case ASPECT_HATCHCOLOR:
					Color[] hatchColors = (Color[])wert;
					// Hatch colours, hatch styles and alpha values can change only on views with
					// the extended interface; otherwise the pointer is zero and the value is
					// ignored.
					if (ppHatchColor != IntPtr.Zero && hatchColors.Length == pnEntries)
						MarshalColorArray(ppHatchColor, hatchColors);
					break;
				case ASPECT_HATCHSTYLE:
					int[] hatcs = (int[])wert;
					if (ppHatchStyle != IntPtr.Zero && hatcs.Length == pnEntries)
						Marshal.Copy(hatcs, 0, ppHatchStyle, pnEntries);
					break;
				case ASPECT_ALPHABLEND:
					double[] It = (double[])wert;
					if (ppAlphaBlend != IntPtr.Zero && It.Length == pnEntries)
						Marshal.Copy(It, 0, ppAlphaBlend, pnEntries);
					break;
				case ASPECT_ENTRIES:
					// Rejected because every table is read and written with the count the view
					// reported.
					throw new ArgumentException("Kann Anzahl Einträge nicht ändern.");

			}

			// Writes all tables back, not only the changed one, because the put call takes the
			// full set.
			if (iPolylineView3 != null)
			{
				iPolylineView3.put_AreaProperties(
					ppTypes,
					ppPenColor,
					ppBrushColor,
					ppHatchColor,
					ppHatchStyle,
					ppAlphaBlend,
					pnEntries);
			}
			else if (iPolylineView != null)
			{
				iPolylineView.put_ColorEntries(
					ppTypes,
					ppPenColor,
					ppBrushColor,
					pnEntries);
			}

			Marshal.FreeCoTaskMem(ppTypes);
			Marshal.FreeCoTaskMem(ppBrushColor);
			Marshal.FreeCoTaskMem(ppPenColor);
			Marshal.FreeCoTaskMem(ppHatchColor);
			Marshal.FreeCoTaskMem(ppHatchStyle);
			Marshal.FreeCoTaskMem(ppAlphaBlend);
		}
	}
}
