/*
 * Static helpers for a map projection layer in three groups. Geometry helpers build an affine
 * matrix from two parallelograms, average several matrices element by element, and extrapolate a
 * transformed corner from a point partway toward it. Native interop helpers copy ANSI strings from
 * native pointers, fetch and free a projection definition string, and turn the native error number
 * into a ProjectionException. Dictionary helpers strip default-valued projection parameters,
 * compare parameter sets with optional ignored keys, and list display names for projection keys.
 * The methods keep no state of their own; the throwing helpers read only the native error
 * reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using Drw2d = BriveVik.Drawing.Drawing2D;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Projection
{
    static partial class Module1
    {
        /// <summary>
        /// Each parallelogram is anchored at its current point and spanned by the vectors from that
        /// point to its clockwise and anticlockwise span points, so the three source points must
        /// line up with the three destination points in the same roles.
        /// </summary>
        internal static Drw2d.Matrix GetParallelogramTransformation(PointF ptSrcCur, PointF ptDstCur, PointF ptSrcSpanClk, PointF ptDstSpanClk, PointF ptSrcSpanAntiClk, PointF ptDstSpanAntiClk)
        {
            ParallelogramF parallDst, parallBase;
            VectorF vDstBase, vBaseBase, vSrcBase;
            parallDst = new ParallelogramF(ptDstCur, vDstBase = new VectorF(ptDstCur, ptDstSpanClk), new VectorF(ptDstCur, ptDstSpanAntiClk));
            parallBase = new ParallelogramF(ptSrcCur,  vBaseBase = new VectorF(ptSrcCur, ptSrcSpanClk),  vSrcBase = new VectorF(ptSrcCur,  ptSrcSpanAntiClk));
            // The matrix is whatever GetTransformation yields for the source parallelogram when
            // given the destination parallelogram.
            return parallBase.GetTransformation(parallDst);
        }

        /// <summary>
        /// Each of the six Elements is averaged separately over all matrices. For example, if
        /// element 0 is 1 in one matrix and 3 in another, the result has 2 there. An empty array
        /// divides 0.0 by 0 and gives NaN in every element.
        /// </summary>
        internal static Drw2d.Matrix AverageMatrix(Drw2d.Matrix[] matrizen)
        {
            float[] fa = new float[6];
            int j = 0;
            do
            {
                double dbSum = 0.0;
                for (int i = 0; i < matrizen.Length; i = i + 1)
                {
                    // Sums are kept in double and narrowed to float only after dividing, which
                    // limits rounding drift over many matrices.
                    dbSum = matrizen[i].Elements[j] + dbSum;
                }

                fa[j] = (float)(dbSum / (double)matrizen.Length);
                j = j + 1;
            }
            while (j < 6);
            return new Drw2d.Matrix(fa[0], fa[1], fa[2], fa[3], fa[4], fa[5]);
        }

        /// <summary>
        /// Copies a null-terminated ANSI string from native memory into a managed string; the
        /// native buffer is not freed here.
        /// </summary>
        internal static unsafe string CSTR2DN(sbyte* s) => System.Runtime.InteropServices.Marshal.PtrToStringAnsi((IntPtr)s);

        /// <summary>
        /// Checks only the first min(s.Length, compareMax) characters. Each must be a digit or '.',
        /// and '-' is allowed only at index 0. For "-12.5abc" with compareMax 5, "-12.5" is checked
        /// and the result is true. An empty string or a compareMax of zero or less checks nothing
        /// and returns true; several dots also pass.
        /// </summary>
        internal static bool IsNumberPrefix(string s, int compareMax)
        {
            int i = 0;
            while (i < (s.Length < compareMax ? s.Length : compareMax))
            {
                char c = s[i];
                // The unsigned cast makes characters below '0' wrap to large values, so one
                // comparison rejects everything outside '0'..'9'.
                if (c != '.' && (i != 0 || c != '-') && (uint)(c - '0') > 9u)
                    return false;
                i++;
            }
            return true;
        }


        /// <summary>
        /// Returns null when the handle is null or the native call gives no definition.
        /// </summary>
        internal static unsafe string GetDefinition(PJconsts* pj)
        {
            if (pj == null)
            {
                return null;
            }

            sbyte* p = pj_get_def(pj, 0);
            if (p == null)
            {
                return null;
            }

            // The text must be copied into a managed string before pj_dalloc frees the native
            // buffer, because reading after the free would use released memory.
            var result = System.Runtime.InteropServices.Marshal.PtrToStringAnsi((IntPtr)p);
            pj_dalloc(p);
            return result;
        }

        // Summary:
        //     Removes the parameter 'name' if it exists and 'value' is null or equals its value.
        internal static void RemoveParameterIfEqual(IDictionary<string, string> ht, string name, object value)
        {
            if (ht.ContainsKey(name))
            {
                object v = ht[name];
                // A null value removes the key whatever it holds; otherwise the stored string must
                // match exactly, including case.
                if (value == null || object.Equals(v, value))
                    ht.Remove(name);
            }
        }
        /// <summary>
        /// Compares numerically, so "1.0" or "1" both match 1. A value that does not parse, such as
        /// "0N", raises an exception that is swallowed and leaves the key in place.
        /// </summary>
        internal static void RemoveNumericParameterIfEqual(IDictionary<string, string> ht, string name, double value)
        {
            if (ht.ContainsKey(name))
            {
                object v = ht[name];
                if (v != null)
                    try
                    {
                        // The invariant culture makes '.' the decimal separator whatever the
                        // current culture is.
                        double dbValue = double.Parse(v.ToString(), CultureInfo.InvariantCulture);
                        if (dbValue == value)
                            ht.Remove(name);
                    }
                    catch (Exception) { }
            }
        }

        /// <summary>
        /// The towgs84 entry is removed only when its text is exactly "0,0,0", and this happens
        /// even when no_defs is present. The other defaults are stripped only when the dictionary
        /// has no no_defs key.
        /// </summary>
        internal static void RemoveDefaultParameters(IDictionary<string, string> ht)
        {
            // TOWGS84=0,0,0
            RemoveParameterIfEqual(ht, "towgs84", "0,0,0");
            // k=1.0 
            // units=m 
            // x_0=0 
            // y_0=0 
            // lat_0=0N 
            // lon_0=0E 
            if (!ht.ContainsKey("no_defs"))
            {
                // For lat_0 and lon_0 the numeric check runs first to catch forms like "0" or
                // "0.0", and the string check then catches the hemisphere forms "0N" and "0E",
                // which fail to parse as numbers.
                RemoveNumericParameterIfEqual(ht, "k", 1);
                RemoveParameterIfEqual(ht, "units", "m");
                RemoveNumericParameterIfEqual(ht, "x_0", 0);
                RemoveNumericParameterIfEqual(ht, "y_0", 0);
                RemoveNumericParameterIfEqual(ht, "lat_0", 0);
                RemoveParameterIfEqual(ht, "lat_0", "0N");
                RemoveNumericParameterIfEqual(ht, "lon_0", 0);
                RemoveParameterIfEqual(ht, "lon_0", "0E");
            }
        }


        // Summary:
        //     compares to hashtables
        internal static bool AreEqual(IReadOnlyDictionary<string, string> h1, IReadOnlyDictionary<string, string> h2, ArrayList keysIgnored)
        {
            // Two null dictionaries are equal; a null and a non-null one are not.
            if (h1 == null)
            {
                return h2 == null;
            }

            if (h2 != null)
            {
                // The count check runs before ignored keys are skipped, so an ignored key present
                // in only one dictionary still makes the result false.
                if (h1.Count != h2.Count)
                {
                    return false;
                }

                // Only h1's keys are walked; with equal counts and every h1 key found in h2, the
                // key sets match, apart from ignored keys, which the count check still covers.
                foreach (string key in h1.Keys)
                {
                    if (keysIgnored != null && keysIgnored.Contains(key))
                    {
                        continue;
                    }

                    string h1Value = h1[key];
                    // Values are compared with object.Equals, so for strings this is an exact,
                    // case-sensitive comparison.
                    if (!h2.ContainsKey(key) || !object.Equals(h1Value, h2[key]))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        internal static bool AreEqual(IReadOnlyDictionary<string, string> h1, IReadOnlyDictionary<string, string> h2) =>
            AreEqual(h1, h2, null);

        /// <summary>
        /// An exponent of 2 multiplies the value by itself instead of calling Math.Pow; other
        /// exponents go through Math.Pow.
        /// </summary>
        internal static double pow(double _Xx, int _Yx) =>
            _Yx == 2 ? _Xx * _Xx : Math.Pow(_Xx, System.Convert.ToDouble(_Yx));

        internal static float fabs(float _Xx) => Math.Abs(_Xx);

        /// <summary>
        /// Measures how far the source Y moves when the transformed point is nudged by 0.01 in
        /// target Y and transformed back. For example, if the back-transformed Y is 0.003 above the
        /// original, the result is 0.003. If the forward transform gives an invalid point, the
        /// result is 0.
        /// </summary>
        internal static double GetRetransformDeltaY(PointF pt1, Projection prj)
        {
            PointF src = pt1;
            PointF dst = prj.Transform(src);
            if (IsInvalid(dst))
            {
                return 0;
            }

            dst.Y = dst.Y + 0.01f;
            PointF dst2 = prj.Retransform(dst);
            // The difference is narrowed to float before taking the absolute value, so the result
            // carries float precision.
            float deltaY = (float)(dst2.Y - src.Y);
            return Math.Abs(deltaY);
        }
        internal static float fabsf(float _X) => Math.Abs(_X);

        internal static unsafe string PtrToString(sbyte* s) => System.Runtime.InteropServices.Marshal.PtrToStringAnsi((IntPtr)s);

        /// <summary>
        /// Vergleicht zwei SpatialReference-Objekte.
        /// </summary>
        /// <returns>Liefert bei Erfolg true, ansonsten false.</returns>
        internal static bool AreEqual(SpatialReference h1, SpatialReference h2, ArrayList keysIgnored)
        {
            // Two null references are equal; a null and a non-null one are not.
            if (h1 == null)
            {
                return h2 == null;
            }
            if (h2 != null)
            {
                // As in the dictionary overload, the count is compared before ignored keys are
                // skipped, so ignored keys still count.
                if (h1.Count != h2.Count)
                {
                    return false;
                }
                foreach (string key in h1.Parameters)
                {
                    if ((keysIgnored != null) && keysIgnored.Contains(key))
                        continue;
                    string val1 = h1[key];
                    if (!h2.ContainsParameter(key))
                    {
                        return false;
                    }
                    double val1dbl, val2dbl;
                    // When both values parse as numbers, they are compared as doubles, so "1" and
                    // "1.0" are equal. Otherwise the strings must be equal under object.Equals.
                    if ((val1 != null) && (h2[key] != null)
                        && double.TryParse(val1.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out val1dbl)
                        && double.TryParse(h2[key].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out val2dbl))
                    {
                        if (val1dbl != val2dbl)
                        {
                            return false;
                        }
                    }
                    else if (!Equals(val1, h2[key]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        internal static bool AreEqual(SpatialReference h1, SpatialReference h2) =>
            AreEqual(h1, h2, null);

        /// <summary>
        /// Maps lowercase projection keys to English display names. A new dictionary is built on
        /// each call, so callers may change it freely; lookups use the default comparer and are
        /// case-sensitive.
        /// </summary>
        internal static Dictionary<string, string> GetProjectionNames()
        {
            Dictionary<string, string> ht = new Dictionary<string, string>();
            ht["aea"] = "Albers Equal Area";
            ht["aeqd"] = "Azimuthal Equidistant";
            ht["airy"] = "Airy";
            ht["aitoff"] = "Aitoff";
            ht["alsk"] = "Mod. Stererographics of Alaska";
            ht["apian"] = "Apian Globular I";
            ht["august"] = "August Epicycloidal";
            ht["bacon"] = "Bacon Globular";
            ht["bipc"] = "Bipolar conic of western hemisphere";
            ht["boggs"] = "Boggs Eumorphic";
            ht["bonne"] = "Bonne (Werner lat_1=90)";
            ht["calcofi"] = "Cal Coop Ocean Fish Invest Lines/Stations";
            ht["cass"] = "Cassini";
            ht["cc"] = "Central Cylindrical";
            ht["cea"] = "Equal Area Cylindrical";
            ht["chamb"] = "Chamberlin Trimetric";
            ht["collg"] = "Collignon";
            ht["crast"] = "Craster Parabolic (Putnins P4)";
            ht["denoy"] = "Denoyer Semi-Elliptical";
            ht["eck1"] = "Eckert I";
            ht["eck2"] = "Eckert II";
            ht["eck3"] = "Eckert III";
            ht["eck4"] = "Eckert IV";
            ht["eck5"] = "Eckert V";
            ht["eck6"] = "Eckert VI";
            ht["eqc"] = "Equidistant Cylindrical (Plate Caree)";
            ht["eqdc"] = "Equidistant Conic";
            ht["euler"] = "Euler";
            ht["etmerc"] = "Extended Transverse Mercator";
            ht["fahey"] = "Fahey";
            ht["fouc"] = "Foucaut";
            ht["fouc_s"] = "Foucaut Sinusoidal";
            ht["gall"] = "Gall (Gall Stereographic)";
            ht["geocent"] = "Geocentric";
            ht["geos"] = "Geostationary Satellite View";
            ht["gins8"] = "Ginsburg VIII (TsNIIGAiK)";
            ht["gn_sinu"] = "General Sinusoidal Series";
            ht["gnom"] = "Gnomonic";
            ht["goode"] = "Goode Homolosine";
            ht["gs48"] = "Mod. Stererographics of 48 U.S.";
            ht["gs50"] = "Mod. Stererographics of 50 U.S.";
            ht["hammer"] = "Hammer & Eckert-Greifendorff";
            ht["hatano"] = "Hatano Asymmetrical Equal Area";
            ht["healpix"] = "HEALPix";
            ht["rhealpix"] = "rHEALPix";
            ht["igh"] = "Interrupted Goode Homolosine";
            ht["imw_p"] = "Internation Map of the World Polyconic";
            ht["isea"] = "Icosahedral Snyder Equal Area";
            ht["kav5"] = "Kavraisky V";
            ht["kav7"] = "Kavraisky VII";
            ht["krovak"] = "Krovak";
            ht["labrd"] = "Laborde";
            ht["laea"] = "Lambert Azimuthal Equal Area";
            ht["lagrng"] = "Lagrange";
            ht["larr"] = "Larrivee";
            ht["lask"] = "Laskowski";
            // Four keys (lonlat, latlon, latlong, longlat) all name the geodetic lat/long case.
            ht["lonlat"] = "Lat/long (Geodetic)";
            ht["latlon"] = "Lat/long (Geodetic alias)";
            ht["latlong"] = "Lat/long (Geodetic alias)";
            ht["longlat"] = "Lat/long (Geodetic alias)";
            ht["lcc"] = "Lambert Conformal Conic";
            ht["lcca"] = "Lambert Conformal Conic Alternative";
            ht["leac"] = "Lambert Equal Area Conic";
            ht["lee_os"] = "Lee Oblated Stereographic";
            ht["loxim"] = "Loximuthal";
            ht["lsat"] = "Space oblique for LANDSAT";
            ht["mbt_s"] = "McBryde-Thomas Flat-Polar Sine";
            ht["mbt_fps"] = "McBryde-Thomas Flat-Pole Sine (No. 2)";
            ht["mbtfpp"] = "McBride-Thomas Flat-Polar Parabolic";
            ht["mbtfpq"] = "McBryde-Thomas Flat-Polar Quartic";
            ht["mbtfps"] = "McBryde-Thomas Flat-Polar Sinusoidal";
            ht["merc"] = "Mercator";
            ht["mil_os"] = "Miller Oblated Stereographic";
            ht["mill"] = "Miller Cylindrical";
            ht["moll"] = "Mollweide";
            ht["murd1"] = "Murdoch I";
            ht["murd2"] = "Murdoch II";
            ht["murd3"] = "Murdoch III";
            ht["natearth"] = "Natural Earth";
            ht["nell"] = "Nell";
            ht["nell_h"] = "Nell-Hammer";
            ht["nicol"] = "Nicolosi Globular";
            ht["nsper"] = "Near-sided perspective";
            ht["nzmg"] = "New Zealand Map Grid";
            ht["ob_tran"] = "General Oblique Transformation";
            ht["ocea"] = "Oblique Cylindrical Equal Area";
            ht["oea"] = "Oblated Equal Area";
            ht["omerc"] = "Oblique Mercator";
            ht["ortel"] = "Ortelius Oval";
            ht["ortho"] = "Orthographic";
            ht["pconic"] = "Perspective Conic";
            ht["poly"] = "Polyconic (American)";
            ht["putp1"] = "Putnins P1";
            ht["putp2"] = "Putnins P2";
            ht["putp3"] = "Putnins P3";
            ht["putp3p"] = "Putnins P3'";
            ht["putp4p"] = "Putnins P4'";
            ht["putp5"] = "Putnins P5";
            ht["putp5p"] = "Putnins P5'";
            ht["putp6"] = "Putnins P6";
            ht["putp6p"] = "Putnins P6'";
            ht["qua_aut"] = "Quartic Authalic";
            ht["qsc"] = "Quadrilateralized Spherical Cube";
            ht["robin"] = "Robinson";
            ht["rouss"] = "Roussilhe Stereographic";
            ht["rpoly"] = "Rectangular Polyconic";
            ht["sinu"] = "Sinusoidal (Sanson-Flamsteed)";
            ht["somerc"] = "Swiss. Obl. Mercator";
            ht["stere"] = "Stereographic";
            ht["sterea"] = "Oblique Stereographic Alternative";
            ht["gstmerc"] = "Gauss-Schreiber Transverse Mercator (aka Gauss-Laborde Reunion)";
            ht["tcc"] = "Transverse Central Cylindrical";
            ht["tcea"] = "Transverse Cylindrical Equal Area";
            ht["tissot"] = "Tissot Conic";
            ht["tmerc"] = "Transverse Mercator";
            ht["tpeqd"] = "Two Point Equidistant";
            ht["tpers"] = "Tilted perspective";
            ht["ups"] = "Universal Polar Stereographic";
            ht["urm5"] = "Urmaev V";
            ht["urmfps"] = "Urmaev Flat-Polar Sinusoidal";
            ht["utm"] = "Universal Transverse Mercator (UTM)";
            ht["vandg"] = "van der Grinten (I)";
            ht["vandg2"] = "van der Grinten II";
            ht["vandg3"] = "van der Grinten III";
            ht["vandg4"] = "van der Grinten IV";
            ht["vitk1"] = "Vitkovsky I";
            ht["wag1"] = "Wagner I (Kavraisky VI)";
            ht["wag2"] = "Wagner II";
            ht["wag3"] = "Wagner III";
            ht["wag4"] = "Wagner IV";
            ht["wag5"] = "Wagner V";
            ht["wag6"] = "Wagner VI";
            ht["wag7"] = "Wagner VII";
            ht["weren"] = "Werenskiold I";
            ht["wink1"] = "Winkel I";
            ht["wink2"] = "Winkel II";
            ht["wintri"] = "Winkel Tripel";
            return ht;
        }

        /// <summary>
        /// Reads the native error number and throws a ProjectionException with its text. If the
        /// error reference is null, the method returns without throwing and the caller carries on.
        /// </summary>
        internal static unsafe void ThrowProjError()
        {
            int* errno_ref = pj_get_errno_ref();
            if (errno_ref != null)
            {
                IntPtr errorTextPtr = new IntPtr(pj_strerrno(*errno_ref));
                throw new ProjectionException(System.Runtime.InteropServices.Marshal.PtrToStringAnsi(errorTextPtr));
            }
        }

        /// <summary>
        /// Same as the parameterless overload, but the caller's message is put first and the native
        /// error text follows on a new line.
        /// </summary>
        internal static unsafe void ThrowProjError(string s1)
        {
            int* errno_ref = pj_get_errno_ref();
            if (errno_ref != null)
            {
                IntPtr errorTextPtr = new IntPtr(pj_strerrno(*errno_ref));
                string errorText = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(errorTextPtr);
                throw new ProjectionException(s1 + "\n" + errorText);
            }
        }

        /// <summary>
        /// Passes a fixed German message through ThrowProjError, so it throws only when the native
        /// error reference is available.
        /// </summary>
        internal static void ThrowInvalidParameters() => ThrowProjError("Die Hashtable enthält keine gültigen PROJ-Projektionsparameter. Falls EPSG-Codes verwendet werden, muss unbedingt ein gültiger ProjResourcesPath gesetzt sein.");

        /// <summary>
        ///     Ist der Wert ungültig?
        /// </summary>
        internal static bool IsInvalid(PointF pt) => rs(pt.X) || rs(pt.Y) ? true : false;

        /// <summary>
        ///     Liefert den transformierten Eckpunkt, hochgerechnet aus einem Teilpunkt zwischen Mittelpunkt und Eckpunkt.
        /// </summary>
        /// <param name="center">Der Mittelpunkt.</param>
        /// <param name="corner">Der zweite Punkt des Vektors.</param>
        /// <param name="fAbschnitt">In welchem (0;1]-Abschnitt der Teilpunkt liegen soll</param>
        /// <param name="trans">Transformation, die auf die Punkte angewendet wird.</param>
        /// <returns>Neuer Punkt</returns>
        internal static PointF GetPartialPoint(PointF center, PointF corner, float fAbschnitt, Func<PointF, PointF> trans)
        {
            // The null check runs before any transform is called.
            if (null == trans)
                throw new ArgumentNullException("trans");
            // fAbschnitt must be above 0 and at most 1; zero is rejected because it is used as a
            // divisor below.
            if (fAbschnitt <= 0 || fAbschnitt > 1)
                throw new ArgumentOutOfRangeException("fAbschnitt muss in [0,1] liegen");
            // fRest is the weight of the center in the linear mix; fAbschnitt and fRest always add
            // up to 1.
            float fRest = (float)(1 - fAbschnitt);
            // If the center itself does not transform validly, nothing can be extrapolated, so
            // PointF.Empty is returned.
            PointF ptTargetCenter = trans(center);
            if (IsInvalid(ptTargetCenter))
                return PointF.Empty;
            // The partial point is interpolated in double. For center (0,0), corner (10,0) and
            // fAbschnitt 0.5, it is (5,0).
            double dbPosX = ((double)corner.X) * fAbschnitt + ((double)center.X) * fRest;
            double dbPosY = ((double)corner.Y) * fAbschnitt + ((double)center.Y) * fRest;
            PointF ptPosReal = new PointF((float)(dbPosX), (float)(dbPosY));
            PointF ptTarget = trans(ptPosReal);
            PointF ptTargetReal;
            float fTargetX, fTargetY;
            if (false == IsInvalid(ptTarget))
            {
                double dbTargetX = ptTarget.X;
                // This inverts the mix in target space: target = (T(partial) - T(center)·fRest) /
                // fAbschnitt. Continuing the example, if T(center) is (100,0) and T(partial) is
                // (150,0), then X = (150 - 100·0.5) / 0.5 = 200.
                fTargetX = (float)(((dbTargetX) - ((double)ptTargetCenter.X) * fRest) / fAbschnitt);
                double dbTargetY = ptTarget.Y;
                fTargetY = (float)(((dbTargetY) - ((double)ptTargetCenter.Y) * fRest) / fAbschnitt);
                ptTargetReal = new PointF(fTargetX, fTargetY);
                return ptTargetReal;
            }
            // When the partial point is invalid, fAbschnitt is halved and the method retries.
            // Starting from 1, it tries 1, 0.5, 0.25 and 0.125; after 0.125 fails, 0.125 < 0.25
            // holds and PointF.Empty is returned.
            if (fAbschnitt < 0.25f)
                return PointF.Empty;
            // Each retry transforms the center again, because the recursive call starts from the
            // top.
            return GetPartialPoint(center, corner, fAbschnitt * 0.5f, trans);
        }

        #region "Hilfsfunktionen"
        /// <summary>
        /// A null culture gives the neutral Description. Otherwise only the two-letter language
        /// code decides, so both "de-DE" and "de-AT" get the German text and every other language
        /// gets the English text.
        /// </summary>
        internal static string GetDescription(PredefinedSpatialReference psr, CultureInfo culture)
        {
            if (null == culture)
                return psr.Description;
            if (culture.TwoLetterISOLanguageName == "de")
                return psr.DescriptionDE;
            else
                return psr.DescriptionEN;
        }
        #endregion
    }}
