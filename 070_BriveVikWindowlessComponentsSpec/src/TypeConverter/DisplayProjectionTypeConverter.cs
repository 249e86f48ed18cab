/*
 * Type converter that offers display projections as standard values: UTM zones covering a
 * latitude/longitude rectangle when that rectangle is narrow, followed by fixed world projections.
 * The rectangle is read through reflection from a property named by
 * LatLonBoundsRectFPropertyAttribute on the described property, and the cached list is dropped
 * whenever the rectangle changes. ConvertTo turns a SpatialReference into a caption. It tries the
 * reference's own caption, then a UTM equivalent, then an equal entry in the list, and finally
 * adds a new captioned entry at the top of the cached list. ConvertFrom maps captions back to
 * references and falls back to the base ProjectionConverter.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
 
using System.Windows.Forms;
using System.Linq;
using BriveVik.Projection;
using System.ComponentModel;

using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.TypeConverter
{
    public class DisplayProjectionTypeConverter : ProjectionConverter
    {
        /// <summary>
        /// The default covers the whole globe, 360 degrees wide, so until a context supplies
        /// narrower bounds no UTM entries are offered.
        /// </summary>
        private BriveVik.Drawing.RectangleF m_latLonBounds = new BriveVik.Drawing.RectangleF(-180f, -90f, 360f, 180f);
        /// <summary>
        /// Null means the list must be rebuilt on the next GetStandardValues call.
        /// </summary>
        private StandardValuesCollection m_stdValues = null;

		/// <summary>
		/// Creates a converter object.
		/// <seealso cref="System.ComponentModel.TypeConverter"/>
		/// </summary>
		public DisplayProjectionTypeConverter()
        {
            
        }

        /// <summary>
        /// Returning true makes ConvertTo match projections that differ only by an affine offset
        /// within the bounds; subclasses can return false to require exact matches.
        /// </summary>
        protected virtual bool GetIgnoreTranslations()
        {
            return true;
        }

        private void UpdateLatLonBounds(ITypeDescriptorContext context)
        {
            var oldBounds = m_latLonBounds;
            // With no context, instance or property descriptor, the current bounds and cache stay
            // as they are.
            if (context?.PropertyDescriptor == null || context == null || context.Instance == null)
            {
                return;
            }

            var att = (LatLonBoundsRectFPropertyAttribute)context.PropertyDescriptor.Attributes[typeof(LatLonBoundsRectFPropertyAttribute)];

			if (att?.PropertyName == null)
			{
                return;
            }

            // Non-public instance properties are found too. The value is unboxed as
            // BriveVik.Drawing.RectangleF.
            var prop = context.Instance.GetType().GetProperty(att.PropertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

            if (prop == null)
            {
                return;
            }

            m_latLonBounds = (BriveVik.Drawing.RectangleF)prop.GetValue(context.Instance);

            // Only a change in bounds discards the cache, so an entry added by AddToStandardValues
            // survives repeated calls with the same bounds.
            if (m_latLonBounds != oldBounds)
            {
                m_stdValues = null;
            }
        }

        /// <summary>
        /// Returns whether this object supports a standard set of values
        /// that can be picked from a list.
        /// <seealso cref="System.ComponentModel.TypeConverter"/>
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns a collection of standard values for the data type this type converter is
        /// designed for when provided with a format context.
        /// <seealso cref="System.ComponentModel.TypeConverter"/>
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Bounds are refreshed before the cache is checked, so a changed rectangle rebuilds
            // the list.
            UpdateLatLonBounds(context);

            if (m_stdValues != null)
            {
                return m_stdValues;
            }

            // The list holds the predefined display projections only; the base converter's
            // standard values are not included.
            var ghtm = new List<object>(GetStandardDisplayProjections());

            m_stdValues = new StandardValuesCollection(ghtm);
            return m_stdValues;
        }

		/// <summary>
		/// Converts the given value object to the specified type, using the arguments.
		/// </summary>
		/// <param name="context">The Context.</param>
		/// <param name="culture">The Culture</param>
		/// <param name="value">The value object to convert.</param>
		/// <param name="destinationType">The Target type.</param>
		/// <returns></returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Only string conversion is handled here; any other target type goes to the base
            // converter.
            if (destinationType != typeof(string))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            UpdateLatLonBounds(context);

            var sITHT = value as BriveVik.Projection.SpatialReference;
            if (sITHT == null)
            {
                return null;
            }

            // A reference that already has a caption is shown by it unchanged.
            var res = sITHT["Caption"];

            if (res != null)
            {
                return res;
            }

            // The comparer is bound to the current bounds, so equality is judged only over that
            // area.
            ProjectionAffineEqualityComparer cmp = new ProjectionAffineEqualityComparer(m_latLonBounds);

            if (GetIgnoreTranslations() && sITHT != null)
            {
                sITHT = this.TransformToStandardProjection(sITHT, cmp);
                var sRes = sITHT["Caption"];
                // If the reference was replaced by a captioned UTM zone, that zone's caption is
                // returned directly.
                if (!ReferenceEquals(sITHT, value) && sRes != null)
                {
                    return sRes;
                }

                value = sITHT;
            }

            // Iterating GetStandardValues may rebuild the cache from the current bounds. An exact
            // ProjectionComparer match is tried before the affine one for each entry.
            foreach (BriveVik.Projection.SpatialReference ht in GetStandardValues(context))
            {
                res = ht["Caption"];

                if (res == null)
                {
                    continue;
                }

                if (ProjectionComparer.Instance.Equals(ht, sITHT))
                {
                    return res;
                }
                else if (GetIgnoreTranslations() && cmp.Equals(sITHT, ht))
                {
                    return res;
                }
            }

            // Still unmatched: a captioned copy is added to the top of the cached list and its
            // caption returned, so a later ConvertFrom with that caption finds it.
            if (sITHT != null)
            {
                return this.AddToStandardValues(sITHT);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Builds an entry captioned with the "current" prefix and the base converter's name for
        /// the projection. Using the name of an equivalent base standard value gives a familiar
        /// label. The new list replaces the cache and holds the display list below the new
        /// entry.
        /// </summary>
        private string AddToStandardValues(BriveVik.Projection.SpatialReference ht)
        {
            var projs = new List<BriveVik.Projection.SpatialReference>(GetStandardDisplayProjections());

            var settings = ht.SettingsCopy;

			string sBasis = null;

			var cmp = new ProjectionAffineEqualityComparer(m_latLonBounds);

			// If several base standard values are affine-equal to the reference, the last match
			// supplies the name.
			foreach (var pr in ((System.ComponentModel.TypeConverter)ProjectionConverter.Instance).GetStandardValues().Cast<BriveVik.Projection.SpatialReference>())
			{
				if (pr != null)
				{
					if (cmp.Equals(pr, ht))
					{
						sBasis = ((System.ComponentModel.TypeConverter)ProjectionConverter.Instance).ConvertToString(pr);
					}
				}
			}

			if(sBasis == null)
			{
				sBasis = ((System.ComponentModel.TypeConverter)ProjectionConverter.Instance).ConvertToString(ht);
			}

			string sName = string.Format("{0} ({1})", TypeConverter_Resources.Aktuell, sBasis);

			settings["Caption"] = sName;

			var res = BriveVik.Projection.SpatialReference.FromSettings(settings);

			projs.Insert(0, res);

			// Replaces the whole cache. The list is built fresh from the display projections, so
			// an earlier added entry is not kept.
			m_stdValues = new StandardValuesCollection(projs);
			return sName;
		}

		/// <summary>
		/// Converts the given object to the converter's native type.
		/// </summary>
		/// <param name="context">The Context</param>
		/// <param name="culture">The Culture</param>
		/// <param name="value">The value object to convert.</param>
		/// <returns></returns>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // A non-string value leaves res null, so neither the caption search nor the UTM search
            // matches and the base converter handles it.
            var res = value as string;

			if (res != null)
			{
				foreach (BriveVik.Projection.SpatialReference ht in GetStandardValues(context))
				{
					var bezeichnung = ht["Caption"];
					if (bezeichnung == null)
					{
						continue;
					}

					if (bezeichnung == res)
					{
						return ht;
					}
				}
			}
            


            // Accepts UTM captions for zones beyond those listed: three extra on each side,
            // clamped to 0 through 60. Example: if the inset edges fall in zones 32 and 33,
            // captions for zones 29 through 36 are recognised.
            if (m_latLonBounds.Width < 30)
            {
                // Edges are moved inward by a tenth of the width, 2 degrees for a 20-degree-wide
                // rectangle, before zones are looked up.
                float xcBuffer = m_latLonBounds.Width / 10;
                int lc2 = Math.Max(0, BriveVik.Projection.UTMProjectionHelper.GetUTMZone(m_latLonBounds.Left + xcBuffer) - 3);
                int c = Math.Min(60, BriveVik.Projection.UTMProjectionHelper.GetUTMZone(m_latLonBounds.Right - xcBuffer) + 3);
                for (int lc = lc2; lc <= c; lc++)
                {
                    var comp = string.Format(TypeConverter_Resources.Fmt_UTMZone, lc);
                    if (res == comp)
                    {
						var dict = CreateWgsHt().SettingsCopy;
						dict["proj"] = "utm";
						dict["zone"] = XmlConvert.ToString(lc);
						// The hemisphere follows the center latitude of the bounds; a center
						// exactly on the equator gives south.
						if (m_latLonBounds.GetCenter().Y > 0)
						{
							dict["north"] = null;
						}
						else
						{
							dict["south"] = null;
                        }

						// The caption is formatted from the stored zone string, the same way
						// GetPredefinedDisplayProjections does, so generated captions match listed
						// ones.
						var setting = string.Format(TypeConverter_Resources.Fmt_UTMZone, dict["zone"]);
						dict["Caption"] = setting;

						return BriveVik.Projection.SpatialReference.FromSettings(dict);
                    }
                }
            }


            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Builds a reference with WGS84 ellipsoid and datum and no projection key; callers copy
        /// its settings and add "proj" and the other keys.
        /// </summary>
        private static BriveVik.Projection.SpatialReference CreateWgsHt(string lon_0 = null)
        {
            var dict = new Dictionary<string, string>();
            dict["ellps"] = "WGS84";
            dict["datum"] = "WGS84";
            if (lon_0 != null)
            {
                dict["lon_0"] = lon_0;
            }
            return BriveVik.Projection.SpatialReference.FromSettings(dict);
		}

		/// <summary>
		/// Builds a sphere by giving both axes the same radius.
		/// </summary>
		private static BriveVik.Projection.SpatialReference CreateSphereHt(int radius, string lon_0 = null)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			string s = XmlConvert.ToString(radius);
			dict["a"] = s;
			dict["b"] = s;
			if (lon_0 != null)
			{
				dict["lon_0"] = lon_0;
			}
			return BriveVik.Projection.SpatialReference.FromSettings(dict);
		}

		/// <summary>
		/// ToArray runs the whole predefined sequence at the first MoveNext, so every entry is
		/// built from the bounds as they are at that moment.
		/// </summary>
		private IEnumerable<BriveVik.Projection.SpatialReference> GetStandardDisplayProjections()
        {
            var stdBounds = GetPredefinedDisplayProjections().ToArray();
            foreach (var sb in stdBounds)
            {
                yield return sb;
            }
        }

        private IEnumerable<BriveVik.Projection.SpatialReference> GetPredefinedDisplayProjections()
        {
			float cx = m_latLonBounds.GetCenter().X;
			var xmlCx = XmlConvert.ToString(((int)MathEx.GlaettenFix(cx, 1)));

			float cy = m_latLonBounds.GetCenter().Y;
			var xmlCy = XmlConvert.ToString(((int)MathEx.GlaettenFix(cy, 1)));

            // UTM zones are offered only when the bounds are under 30 degrees wide, one entry per
            // zone from the inset left edge to the inset right edge.
            if (m_latLonBounds.Width < 30)
            {
                float xcBuffer = m_latLonBounds.Width / 10;
                int zoneLeft = BriveVik.Projection.UTMProjectionHelper.GetUTMZone(m_latLonBounds.Left + xcBuffer);
                int zoneRight = BriveVik.Projection.UTMProjectionHelper.GetUTMZone(m_latLonBounds.Right - xcBuffer);

                for (int zone = zoneLeft; zone <= zoneRight; zone++)
                {
					var dict = CreateWgsHt().SettingsCopy;
					dict["proj"] = "utm";
					dict["zone"] = XmlConvert.ToString(zone);
					// The hemisphere is chosen from the center latitude; zero gives south.
					if (cy > 0)
					{
						dict["north"] = null;
					}
					else
					{
						dict["south"] = null;
					}

					var setting = string.Format(TypeConverter_Resources.Fmt_UTMZone, dict["zone"]);
					dict["Caption"] = setting;
					yield return BriveVik.Projection.SpatialReference.FromSettings(dict);
                }
            }
			// The world projections that set lon_0 set it to "0", whatever the center of the
			// bounds.
			cx = 0; 
            xmlCx = XmlConvert.ToString(cx);

			{
                var dict = CreateSphereHt(6378137, xmlCx).SettingsCopy;
                dict["proj"] = "merc";
                dict["Caption"] = TypeConverter_Resources.Mercatorprojektion;
                yield return BriveVik.Projection.SpatialReference.FromSettings(dict);
            }

            {
                var dict = CreateWgsHt(xmlCx).SettingsCopy;
                dict["proj"] = "eck6";
                dict["Caption"] = TypeConverter_Resources.Eckertprojektion;
                yield return BriveVik.Projection.SpatialReference.FromSettings(dict);
            }

            {
                var dict = CreateSphereHt(6371000, xmlCx).SettingsCopy;
                dict["proj"] = "mill";
                dict["Caption"] = TypeConverter_Resources.Millerprojektion;
                yield return BriveVik.Projection.SpatialReference.FromSettings(dict);
            }

            {
                var dict = CreateWgsHt(xmlCx).SettingsCopy;
                dict["proj"] = "wink1";
                dict["Caption"] = TypeConverter_Resources.WinkelsProjektion;
                yield return BriveVik.Projection.SpatialReference.FromSettings(dict);
            }

            {
                // The longlat entry is built without lon_0.
                var dict = CreateWgsHt().SettingsCopy;
                dict["proj"] = "longlat";
                dict["Caption"] = TypeConverter_Resources.Plattkarte;
                yield return BriveVik.Projection.SpatialReference.FromSettings(dict);
            }
        }

        /// <summary>
        /// Gives a copy of each non-null base standard value, captioned with the base converter's
        /// string for its settings dictionary.
        /// </summary>
        private IEnumerable<BriveVik.Projection.SpatialReference> GetBaseConverterCoordinateSystems()
        {
            foreach (BriveVik.Projection.SpatialReference ht in ((System.ComponentModel.TypeConverter)BriveVik.Projection.ProjectionConverter.Instance).GetStandardValues())
            {
                if (ht != null)
                {
                    var dict = ht.SettingsCopy;
					dict["Caption"] = ((System.ComponentModel.TypeConverter)BriveVik.Projection.ProjectionConverter.Instance).ConvertToString(dict);
					yield return BriveVik.Projection.SpatialReference.FromSettings(dict);
                }
            }
        }

		/// <summary>
		/// Returns -1 unless the projection is transverse Mercator with a readable lon_0. An "E"
		/// suffix is dropped before parsing. The zone whose center lies nearest to lon_0 is
		/// returned. Example: lon_0 9 gives (9+183)/6 = 32.
		/// </summary>
		public static int GetNearestUtmZone(BriveVik.Projection.SpatialReference ht)
		{
			// Expanded first, so a projection defined indirectly can still show its "tmerc"
			// parameter and lon_0.
			ht = ht.GetExpanded();
			if (ht.ProjectionParameter != "tmerc")
			{
				return -1;
			}

			var lon_0 = ht["lon_0"];
            if (lon_0 == null)
            {
                return -1;
            }

			if (lon_0.EndsWith("E"))
			{
				lon_0 = lon_0.Substring(0, lon_0.Length - 1);
			}

			double des;
			if (!Common.Conversion.LTConvert.TryToDouble(lon_0, out des))
			{
				return -1;
			}

			return (int)Math.Round((des + 183) / 6);
        }

		/// <summary>
		/// Replaces a transverse Mercator reference with a captioned UTM zone only when the
		/// comparer judges the two equal; otherwise the original is returned. The candidate is
		/// always built as a northern zone.
		/// </summary>
		private BriveVik.Projection.SpatialReference TransformToStandardProjection(BriveVik.Projection.SpatialReference ht, IEqualityComparer<BriveVik.Projection.SpatialReference> comparer)
		{
			int utmZone = GetNearestUtmZone(ht);
			if(utmZone >= 0)
			{
				var dict = CreateWgsHt().SettingsCopy;
				dict["proj"] = "utm";
				dict["zone"] = XmlConvert.ToString(utmZone);
				dict["north"] = null;

				var setting = string.Format(TypeConverter_Resources.Fmt_UTMZone, dict["zone"]);
				dict["Caption"] = setting;

				var uht = BriveVik.Projection.SpatialReference.FromSettings(dict);
				if (comparer.Equals(ht, uht))
				{
					return uht;
				}
			}

			return ht;
		}

		/// <summary>
		/// A null selection gives null. A null comparer or layer list throws ArgumentNullException.
		/// Otherwise the selection itself is returned unless a layer's physical map has an equal
		/// original reference.
		/// </summary>
		public static BriveVik.Projection.SpatialReference TryGetNativeSpatialReference(SpatialReference auswahl, IEnumerable<GeographicLayer> layers, ProjectionAffineEqualityComparer cmp)
        {
            if (auswahl == null)
            {
                return null;
            }
            if(cmp == null || layers == null)
            {
                throw new ArgumentNullException();
            }

            // Collects each physical map once; layers lacking any link in the chain are skipped.
            var pmaps = new HashSet<IPhysicalMap>();
            foreach (var gl in layers)
            {
                var pmap = ((IGeographicStructure)gl?.LogicalLayer)?.PhysicalLayer?.PhysicalMap;
                if (pmap != null && !pmaps.Contains(pmap))
                {
                    pmaps.Add(pmap);
                }
            }

            // The first original reference the comparer accepts is returned. Which one wins among
            // several follows the set's enumeration order.
            foreach (var pmap in pmaps)
            {
                var ssr = pmap?.GetOriginalSpatialReference();
                if (cmp.Equals(ssr, auswahl))
                {
                    return ssr;
                }
            }

            return auswahl;
        }
    }
}
