/*
 * Derives MELRANIA layer data from layout elements: a buffer width and areal shape from element
 * type and style, numeric area IDs from keys, default target layer types, table and area texts,
 * and area text and symbol layout values. Other methods work on a finest area layer: GetNachbarn
 * probes points just beside a polyline's segments to find adjacent areas, GetNachbarnNaechster
 * looks near the endpoints, and border helpers pick the nearest border and a text angle. Border
 * text points are shifted so their rotation is taken out by writing the text twice. The only
 * shared state is the compiled regex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.MELRANIA.Converter;
using BriveVik.Maps.Providers.MELRANIA.Physical.Creation;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.MELRANIA.Element.Helper;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
	public static class CreationHelper
	{
		/// <summary>
		/// Matches every non-word character, underscore or whitespace; "_" is listed on its own
		/// because \W does not cover it.
		/// </summary>
		private static Regex s_rx_nichtAlphaZeichen = new Regex("[\\W_\\s]");

		/// <summary>
		/// Areas get 0. Points and decorations use the punctiform style Size, and borders use the
		/// pen width. All other cases, including a missing style, fall back to a thousandth of the
		/// parent placement height; for example, a height of 5000 gives 5.
		/// </summary>
		public static float GetBuffer(ILayerElement lel)
		{
			if (lel is IElementArea)
				return 0;

			IHasStyle styleOwner = lel as IHasStyle;
			// The element's own style wins; the layer's style is only the fallback.
			if (styleOwner == null && lel != null)
				styleOwner = lel.Layer as IHasStyle;

			// This fallback casts to IRectBound, so an element without a style that does not
			// implement it throws InvalidCastException.
			if (styleOwner == null)
				return ((IRectBound)lel).ParentPlacement.Height / 1000f;

			if (lel is IElementPoint || lel is IElementDecoration)
			{
				IPunctiformStyle punctiformStyle = styleOwner.GetStyle() as IPunctiformStyle;
				if (punctiformStyle != null)
					return punctiformStyle.Size;
			}

			if (lel is IElementBorder)
			{
				ILinearStyle linearStyle = styleOwner.GetStyle() as ILinearStyle;
				if (linearStyle?.Pen != null)
					return linearStyle.Pen.Width;
			}

			return ((IRectBound)lel).ParentPlacement.Height / 1000f;
		}

		/// <summary>
		/// Areas return their own shape unbuffered. Polyline-bound elements become one polygon per
		/// polyline, built with the GetBuffer width. Anything else becomes a polygon around the
		/// representative point, built from half the buffer and the count 12.
		/// </summary>
		public static PolyPolygonF ToArealShape(ILayerElement lel)
		{
			float buff = GetBuffer(lel);

			if (lel is IElementArea)
				return ((IPolygonBound)lel).Shape;

			if (lel is IPolylineBound)
			{
				PolyPolygonF pp = new PolyPolygonF();
				foreach (var polyline in ((IPolylineBound)lel).Outline.Polylines)
					pp.Add(new PolygonF(polyline.Points, buff));
				return pp;
			}

			return (PolyPolygonF)new PolygonF(lel.RepresentativePoint, buff / 2, 12);
		}

		/// <summary>
		/// Wandelt den Schlüssel in eine MAreaID. Entfernt dabei im Schlüssel befindliche Satzzeichen, Underscores und Blank-Zeichen.
		/// </summary>
		public static MAreaID GetAreaID(ILayerElement lel)
		{
			if (lel == null)
				throw new ArgumentNullException();

			return GetAreaID(lel.Key);
		}

		/// <summary>
		/// Wandelt den Schlüssel in eine MAreaID. Entfernt dabei im Schlüssel befindliche Satzzeichen, Underscores und Blank-Zeichen.
		/// </summary>
		public static MAreaID GetAreaID(object key)
		{
			// Null, DBNull and empty strings give Empty before any parsing is tried.
			if (key.IsNullOrDBNullOrEmptyString())
				return MAreaID.Empty;

			// Strings are stripped first, so "12-345 " becomes "12345" and then 12345.
			if (key is string)
				key = ToAreaIDString(key.ToString());

			// Non-numeric text, values outside the long range and inconvertible objects all raise
			// inside Convert.ToInt64 and are mapped to Empty rather than thrown.
			try
			{
				long value = Convert.ToInt64(key);
				return new MAreaID(value);
			}
			catch
			{
				return MAreaID.Empty;
			}
		}

		/// <summary>
		/// Entfernt Satzzeichen, Underscores, Blank-Zeichen aus dem String
		/// </summary>
		public static string ToAreaIDString(string s)
		{
			// Every match is removed; for example, "AB_12 3" becomes "AB123".
			return s_rx_nichtAlphaZeichen.Replace(s, m => string.Empty);
		}

		/// <summary>
		/// Bestimmt die Länge des Schlüssals. Satzzeichen, Underscores und Blank-Zeichen werden vorher entfernt.
		/// </summary>
		public static int GetAreaIDLen(object obj)
		{
			// Null counts as a length of 1. Otherwise stripped text is measured, so "01-23" gives
			// "0123" and a length of 4.
			if (obj == null)
				return 1;

			string areaIDString = ToAreaIDString(obj.ToString());
			return areaIDString.Length;
		}

		/// <summary>
		/// Bestimmt die Länge des Schlüssals. Versucht, den Objekt-String in eine Zahl zu wandeln.
		/// </summary>
		public static int GetAreaIDLenEx(object obj)
		{
			if (obj == null)
				return 1;

			string keyText = obj.ToString();
			// Text that is not an int, such as "01-23" or a value beyond the int range, gives 1.
			if (!int.TryParse(keyText, out int parsedKey))
				return 1;

			// Reformatting the parsed int drops leading zeros, so "0123" gives 3. A minus sign is
			// then stripped, so "-5" gives 1.
			keyText = parsedKey.ToString();
			string areaIDString = ToAreaIDString(keyText);

			return areaIDString.Length;
		}

		public static MAreaID SplitTagToAreaID(object tag)
		{
			// A non-null tag must hold an MAreaID; any other type makes the cast throw.
			if (tag != null)
				return (MAreaID)tag;
			return MAreaID.Empty;
		}

		public static EbenentypEx GetDefaultZieltyp(ILogicalLayer ll)
		{
			// Matching on the lowercased ToString text ignores case.
			string key = ll.ToString()?.ToLower() ?? string.Empty;

			// The layer type is checked before the name, so an area layer named "kuesten" still
			// gets Gebietsebene.
			if (ll is ILogicalAreaLayer)
			{
				if (key.Contains("seen") || key.Contains("lakes"))
					return EbenentypEx.Topoebene;

				return EbenentypEx.Gebietsebene;
			}

			if (ll is ILogicalPointLayer || ll is ILogicalDecorationLayer || ll is ILogicalAreatextLayer || ll is ILogicalAreasymbolLayer)
				return EbenentypEx.Freieebene;

			if (key.Contains("kuesten") || key.Contains("küstenmaske"))
				return EbenentypEx.Gebietsgrenzenmaske;

			return EbenentypEx.Topoebene;
		}

		public static string ToMelraniaText(string s)
		{
			// Null passes through as null instead of reaching the converter.
			if (s == null)
				return null;

			return MelraniaMultilineTextConverter.NewlinesToHash(s);
		}

		private static string GetTabletextRaw(ILayerElement elem)
		{
			if (elem == null)
				throw new ArgumentNullException(nameof(elem));

			INameProperty nameProperty = elem as INameProperty;

			// The Name property is preferred; elements without INameProperty fall back to
			// ToString.
			string basis = nameProperty == null ? elem.ToString() : nameProperty.Name;
			basis = ToMelraniaText(basis);
			return basis;
		}

		public static string GetTabletext(ILayerElement elem)
		{
			if (elem == null)
				throw new ArgumentNullException(nameof(elem));

			// The raw text is already converted once. Special newlines are removed from it and the
			// converter runs again on the result.
			string tabletext = GetTabletextRaw(elem);
			tabletext = tabletext.RemoveNewlinesSpecial();
			tabletext = ToMelraniaText(tabletext);
			return tabletext;
		}

		/// <summary>
		/// Sources are tried in a fixed order: the areatext element's effective text, then a text
		/// stored in the area template layer, then a paint handler on an areatext layer, and
		/// finally the plain table text.
		/// </summary>
		public static string GetAreatext(ILayerElement elem)
		{
			if (elem == null)
				throw new ArgumentNullException(nameof(elem));

			// -----------------------
			// GetAreatext: MelraniaAreatextElement
			// -----------------------
			if (elem is MelraniaAreatextElement areatextElement)
				return ToMelraniaText(areatextElement.EffectiveText);

			// -----------------------
			// GetAreatext: MelraniaAreaElement
			// -----------------------
			if (elem is MelraniaAreaElement areaElement)
			{
				// This assumes the layer is a MelraniaLogicalLayer and its standard template layer
				// is an MGeoAreaTemplateEbene; otherwise the casts throw. Without a stored text
				// the code falls through.
				MelraniaLogicalLayer logicalLayer = (MelraniaLogicalLayer)areaElement.Layer;
				if (((MGeoAreaTemplateEbene)logicalLayer.Ebene.GetMyStandardTemplateEbene()).GetAreatext(elem.Index, out string storedAreatext))
					return ToMelraniaText(storedAreatext);
			}

			// -----------------------
			// GetAreatext: [ILogicalAreatextLayer]
			// -----------------------
			if (!(elem.Layer is ILogicalAreatextLayer areatextLayer) || areatextLayer.AreaTextPaint == null)
				return GetTabletextRaw(elem);

			// The handler receives the key text, the index and the table text as a starting value,
			// and whatever Text it leaves is returned.
			AreaTextPaintEventArgs paintArgs = new AreaTextPaintEventArgs(elem.Key.ToString(), elem.Index);
			paintArgs.Text = GetTabletextRaw(elem);
			areatextLayer.AreaTextPaint(areatextLayer, paintArgs);
			return ToMelraniaText(paintArgs.Text);
		}

		public static ushort GetAreatextAusrichtung(ILayerElement elem)
		{
			// Non-areatext elements, Near, and every alignment except Far give 6; Far gives 2.
			if (!(elem is MelraniaAreatextElement areatextElement))
				return 6;

			switch (areatextElement.Alignment)
			{
				case StringAlignment.Near: return 6;
				case StringAlignment.Far: return 2;
			}
			return 6;
		}

		public static void SetAreaLayoutProperties(MGeoAreaTemplateEbene templEbene, uint areaIndex,
			string areatext, PointF fptText, ushort tdIndex, PointF fptSymbol)
		{
			// Uses alignment 6, the same default that GetAreatextAusrichtung returns.
			SetAreaLayoutProperties(templEbene, areaIndex, areatext, fptText, tdIndex, (ushort)6, fptSymbol);
		}

		public static void SetAreaLayoutProperties(MGeoAreaTemplateEbene templEbene, uint areaIndex,
			string areatext, PointF fptText, ushort tdIndex, ushort ausrichtung, PointF fptSymbol)
		{
			// The text is normalised before the comparisons, so a text that only differs in
			// newline form still matches.
			areatext = ToMelraniaText(areatext);

			// A text equal to the layer's table text is stored as null with the byte 1, a text
			// equal to the area ID string as null with the byte 2, and any other text literally
			// with 255.
			if (areatext == templEbene.GetMyEbene().GetTabletext(areaIndex))
			{
				templEbene.SetAreatext(areaIndex, null, fptText, tdIndex, (ushort)0,
					ausrichtung, (byte)1, (byte)255);
			}
			else
			if (areatext == templEbene.GetMyEbene().IndexToAreaID(areaIndex).ToString())
			{
				templEbene.SetAreatext(areaIndex, null, fptText, tdIndex, (ushort)0,
					ausrichtung, (byte)2, (byte)255);
			}
			else
				templEbene.SetAreatext(areaIndex, areatext, fptText, tdIndex, (ushort)0,
					ausrichtung, (byte)255, (byte)255);


			// The symbol point is written in every branch.
			templEbene.SetAreasymbol(areaIndex, fptSymbol, (ushort)0);
		}

		// --------------------
		// NACHBARN
		// --------------------

		public enum GetNachbarnModes
		{
			/// <summary>
			/// Stops at the first segment where either side lies in an area and returns the two
			/// side IDs.
			/// </summary>
			RechtsLinks,
			/// <summary>
			/// Samples every segment and returns each distinct area found, so the result length
			/// varies.
			/// </summary>
			Alle
		}

		/// <summary>
		/// Sucht normal bis die erste Polyline-Komponente an einem Punkt auf einem Gebiet aufliegt.
		/// </summary>
		public static MAreaID[] GetNachbarn(PolylineF linie, MGeoEbene feinsteGebietsebene, GetNachbarnModes mode)
		{
			// Lines with fewer than two points give two Empty IDs without any lookup.
			if (linie == null || linie.PointCount < 2)
				return new MAreaID[] { MAreaID.Empty, MAreaID.Empty };

			// offs is the index of the current segment's end point.
			int offs = 1;
			uint newIdx = MGeographie.NullIndex, oldIdx = MGeographie.NullIndex;
			HashSet<uint> areaIndices = new HashSet<uint>();
			bool stopSearch = false;

			do
			{
				// Repeated points give a zero-length segment with no direction to probe sideways,
				// so they are skipped; if only repeats remain, the areas collected so far are
				// returned, or both neighbours are empty.
				while (offs < linie.PointCount && linie.Points[offs] == linie.Points[offs - 1])
					offs++;
				// RechtsLinks never fills the set, so in that mode this path always gives two
				// Empty IDs.
				if (offs == linie.PointCount)
					return areaIndices.Count > 0 ? ToAreaIDArray(areaIndices, feinsteGebietsebene) : new MAreaID[2] { MAreaID.Empty, MAreaID.Empty };
				LineF segment = new LineF(linie.Points[offs - 1], linie.Points[offs]);
				// The probes sit at the segment midpoint, a fiftieth of the length to each side; a
				// segment of length 100 is probed 2 units left and right.
				float sideOffset = (float)segment.Length / 50;
				PointF pt1 = segment.GetPointBesideLine(0.5f, sideOffset);
				PointF pt2 = segment.GetPointBesideLine(0.5f, -sideOffset);
				segment.Dispose();
				newIdx = feinsteGebietsebene.AreaFromPoint(pt1);
				oldIdx = feinsteGebietsebene.AreaFromPoint(pt2);
				if (mode == GetNachbarnModes.Alle)
				{
					areaIndices.Add(newIdx);
					areaIndices.Add(oldIdx);
				}

				// In RechtsLinks mode the search stops at the first segment where either side hits
				// an area; in Alle mode stopSearch stays false, so every segment is sampled and its
				// areas collected.
				stopSearch = !(newIdx == MGeographie.NullIndex && oldIdx == MGeographie.NullIndex);
				stopSearch &= mode == GetNachbarnModes.RechtsLinks;
				offs++;
			} while (!stopSearch && offs < linie.PointCount);


			if (mode == GetNachbarnModes.Alle)
				return ToAreaIDArray(areaIndices, feinsteGebietsebene);


			// If no segment hit an area, the last probes are both NullIndex and two Empty IDs
			// result. aid1 comes from the positive-offset side.
			MAreaID aid1 = newIdx == MGeographie.NullIndex ?
				MAreaID.Empty : feinsteGebietsebene.IndexToAreaID(newIdx);
			MAreaID aid2 = oldIdx == MGeographie.NullIndex ?
				MAreaID.Empty : feinsteGebietsebene.IndexToAreaID(oldIdx);

			return new MAreaID[] { aid1, aid2 };
		}

		private static MAreaID[] ToAreaIDArray(HashSet<uint> areaIndices, MGeoEbene ebene)
		{
			var aids = areaIndices.Where(areaIndex => areaIndex != MGeographie.NullIndex)
						 .Distinct()
						 .Select(areaIndex => ebene.IndexToAreaID(areaIndex))
						 .ToArray();

			// With no areas found, this returns a single Empty entry, not two.
			if (aids.Length == 0)
				return new MAreaID[] { MAreaID.Empty };

			return aids;
		}

		/// <summary>
		/// Sucht die beiden dem Start und Endpunkt an der Linie am nächsten liegenden Gebiete.
		/// </summary>
		public static MAreaID[] GetNachbarnNaechster(PolylineF linie, MGeoEbene feinsteGebietsebene)
		{
			// The tolerance is the larger side of the bounding box; a 30 by 80 box gives 80.
			float fTol = Math.Max(linie.BoundingBox.Width, linie.BoundingBox.Height);
			return GetNachbarnNaechster(linie, feinsteGebietsebene, fTol);
		}

		/// <summary>
		/// Sucht die beiden dem Start und Endpunkt an der Linie am nächsten liegenden Gebiete.
		/// </summary>
		public static MAreaID[] GetNachbarnNaechster(PolylineF linie, MGeoEbene feinsteGebietsebene,
			float fToleranz)
		{
			if (linie == null || linie.PointCount < 2)
				return new MAreaID[] { MAreaID.Empty, MAreaID.Empty };

			// Only the first and last points are looked up; inner points are ignored.
			PointF pt1 = linie.Points[0];
			PointF pt2 = linie.Points[linie.PointCount - 1];
			uint idx1 = feinsteGebietsebene.AreaNearPoint(pt1, fToleranz);
			uint idx2 = feinsteGebietsebene.AreaNearPoint(pt2, fToleranz);

			MAreaID aid1 = idx1 == MGeographie.NullIndex ? MAreaID.Empty : feinsteGebietsebene.IndexToAreaID(idx1);
			MAreaID aid2 = idx2 == MGeographie.NullIndex ? MAreaID.Empty : feinsteGebietsebene.IndexToAreaID(idx2);

			return new[] { aid1, aid2 };
		}

		public static bool AlleLeer(IEnumerable<MAreaID> aids)
		{
			// A null sequence counts as all empty.
			if (aids == null)
				return true;

			return aids.Where(_aid => _aid != MAreaID.Empty).FirstOrDefault() == null;
		}

		public static uint GetNächsteGrenze(MGeoEbene ebene, IEnumerable<uint> grenzIndizes, PointF pt)
		{
			double distMin = double.MaxValue;
			uint nearestBorderIndex = MGeographie.NullIndex;

			// Borders whose coordinates cannot be read are skipped. The strict comparison keeps
			// the first of equal distances, and with no usable border NullIndex is returned.
			foreach (uint i in grenzIndizes)
			{
				if (ebene.GetBorderKoord(i, out PointF[] ptFarray))
				{
					using (PolylineF borderLine = new PolylineF(ptFarray))
					{
						double dist = borderLine.GetDistanceTo(pt);
						if (dist < distMin)
						{
							nearestBorderIndex = i;
							distMin = dist;
						}
					}
				}
			}

			return nearestBorderIndex;
		}

		public static float GetWinkelForBorderOnLine(MGeoEbene ebene, uint grenzIndex, PointF pt)
		{
			// Passenden Winkel bestimmen
			if (!ebene.GetBorderKoord(grenzIndex, out PointF[] ptFarray))
				return 0;

			double distMin = double.MaxValue;
			float winkelMin = 0;
			// Zero-length segments are ignored. If there is no usable segment, the angle stays 0.
			for (int j = 1; j < ptFarray.Length; j++)
			{
				using (LineF segment = new LineF(ptFarray[j - 1], ptFarray[j]))
				{
					double dist = segment.Distance(pt);
					if (segment.Length > 0 && dist < distMin)
					{
						winkelMin = (float)(segment.Angle * 180 / Math.PI);
						distMin = dist;
					}
				}
			}

			if (winkelMin < 0)
				winkelMin += 360;

			// Angles between 90 and 270 are turned by 180, which keeps the assert's range. For
			// example, -150° becomes 210° and then 30°, and 135° becomes -45° and then 315°.
			if (winkelMin > 90 && winkelMin < 270)
				winkelMin -= 180;

			// Normalisiere auf 0 - 360
			if (winkelMin < 0)
				winkelMin += 360;

			TraceHelper.Assert(winkelMin <= 90 || winkelMin >= 270);
			return winkelMin;
		}

		/// <summary>
		/// Passt die Drehpunkte aller Grenztextpunkte an, um die Drehung von 0 Grad.
		/// </summary>
		public static void AdjustRotationPointsForGrenztext(MGeoTemplateEbene templEbene, MGrenztext gt)
		{
			AdjustRotationPointsForGrenztext(templEbene, gt, null);
		}

		/// <summary>
		/// Passt die Drehpunkte aller Grenztextpunkte an, um die Drehung von 0 Grad.
		/// </summary>
		public static void AdjustRotationPointsForGrenztext(MGeoTemplateEbene templEbene, MGrenztext gt, Predicate<ushort> filterGrenztextPunktIdx)
		{
			// die Drehung der Textpunkte muss 0 sein und sie wird um den ersten Drehpunkt herum
			// aufgetragen. So wird die Drehung von 0, falls vorhanden, heraus gerechnet.
			for (ushort i = 0; i < gt.m_locations.Length; i++)
			{
				// A null filter selects every point; otherwise the filter gets the point index.
				if (filterGrenztextPunktIdx == null || filterGrenztextPunktIdx(i))
				{
					if (gt.m_locations[i].Winkel != 0)
						AdjustRotationPointsForGrenztextPunkt(templEbene, gt, i);
				}
			}
		}

		private static void AdjustRotationPointsForGrenztextPunkt(MGeoTemplateEbene templEbene, MGrenztext gt, ushort grenztextPunktIdx)
		{
			// The first center measurement is taken with the current rotation applied.
			PointF pt = templEbene.GetGrenztextpunktGstv(gt.ID, grenztextPunktIdx).GetCenter();

			MGrenztextLocation location = gt.m_locations[grenztextPunktIdx];

			ushort winkel = location.Winkel;
			if (winkel == 0) // schon neutral?
				return;

			// The text is written with rotation 0 before the second measurement, so this
			// SetGrenztext must come before reading ptNull.
			location.Winkel = 0;
			templEbene.SetGrenztext(gt);
			PointF ptNull = templEbene.GetGrenztextpunktGstv(gt.ID, grenztextPunktIdx).GetCenter();

			// zurück drehen
			location.Winkel = winkel;

			// Delta verschieben
			float dx = ptNull.X - pt.X;
			// For example, a rotated center of (10,10) and an unrotated center of (12,7) move the
			// point by (+2,-3).
			float dy = ptNull.Y - pt.Y;

			// The point is read, shifted and assigned back, so the shift reaches the location
			// through the Point setter.
			PointF movedPoint = location.Point;
			movedPoint.X += dx;
			movedPoint.Y += dy;
			location.Point = movedPoint;

			// This second write stores the restored angle together with the moved point.
			templEbene.SetGrenztext(gt);
		}

		public static List<ushort> GetUnsichtbareGrenzdarstellungen(MGeoTemplate t)
		{
			List<ushort> result = new List<ushort>();
			// The enumerator carries the position from GetFirst to GetNext, and null ends the
			// loop.
			MGeoEnumerator enumerator = new MGeoEnumerator();

			MGrenzdarstellung grenzdarstellung = t.GetFirstGrenzdarstellung(enumerator);
			while (grenzdarstellung != null)
			{
				// ID 0 is collected whether or not it is invisible.
				if (grenzdarstellung.Invisible || grenzdarstellung.ID == 0)
					result.Add(grenzdarstellung.ID);

				grenzdarstellung = t.GetNextGrenzdarstellung(enumerator);
			}

			return result;
		}
	}
}
