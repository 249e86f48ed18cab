/*
 * Gives map regions hues so that adjacent regions differ as much as possible, and derives related
 * sub-colours from a base colour. CalcBaseColors reads neighbours, centre points and fixed colours
 * through an INachbarEnumerator and orders regions by centre X with CFarbOptHelpStruct. Over three
 * passes it gives each free region the midpoint of the widest gap among its neighbours' hues, then
 * nudges luminance and saturation where a neighbour has exactly the same hue. The GetNextSubcolor
 * overloads keep call counters per index or per colour, so each repeated call steps to the next
 * offset until ResetSubcolors clears them. GetGoodSort is a separate static helper that
 * interleaves points along their longer axis.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class CFarboptimierung
    {
        // statische variablen
        private static readonly float[] fSatOffset = {0f, 0f, 0f, 1f, -1f, 1f, -1f, 1f, -1f, 2f, -2f, 0f, 0f};
        /// <summary>
        /// Column k of this table, fSatOffset above and fHueOffset below is the step used on the
        /// k-th sub-colour request; GetLumenOffset and GetSatOffset scale it by the luminance and
        /// saturation radii, so column 9 adds 2 × 0.4 = 0.8 saturation.
        /// </summary>
        private static readonly float[] fLumOffset = {0f, -1f, 1f, 0.3f, -0.3f, -0.3f, 0.3f, -1f, 1f, 0f, 0f, -2f, 2f};
        private static readonly float[] fHueOffset = {0f, 1f, 1f, 0f, 0f, -1f, -1f, 0f, 0f, 0f, 0f, 0f, 0f};

        /// <summary>
        /// Must equal the length of the offset tables; counts below it read a table, higher counts
        /// switch to sine and cosine.
        /// </summary>
        private const int nAnzPredefOffsets = 13;

        private const float DEF_LUMINANCE = 0.7647059f; // = 195/255
        private const float DEF_SATURATION = 0.39215687f; // = (200-100)/255 equals brighter than 100
        private const float DEF_SUBCOLOR_LUMINANCE = 0.69411767f; // = 177/255
        private const float DEF_SUBCOLOR_SATURATION = 0.5019608f;
        private const float DEF_SUBCOLOR_LUMFARBRADIUS = 0.1f;
        private const float DEF_SUBCOLOR_SATFARBRADIUS = 0.4f;
        private const float DEF_SUBCOLOR_HUEFARBRADIUS = 3f;

        private const float MIN_SUBCOLOR_LUMINANCE = 0.07f;
        private const float MAX_SUBCOLOR_LUMINANCE = 0.93f;
        private const float MIN_SUBCOLOR_SATURATION = 0.26f;
        
        /// <summary>
        /// Divisor that spreads generated hues evenly when no base colour exists for an index.
        /// </summary>
        private int m_nAnzRegionen;

        private Color[] m_baseColors = null;
        private int m_nBaseColors = 0;

        /// <summary>
        /// Luminance and saturation for generated base colours, and the default that
        /// CalcBaseColors' luminance pass starts from and compares against.
        /// </summary>
        private float m_fSaturation;
        private float m_fLuminance;

        /// <summary>
        /// Sub-colour call counters, keyed by region index for GetNextSubcolor(int) and by colour
        /// for GetNextSubcolor(Color); only ResetSubcolors clears them.
        /// </summary>
        Dictionary<Int32, Int32> m_subColorCounts = new Dictionary<Int32, Int32>();
        Dictionary<Color, Int32> m_subColorCountsClr = new Dictionary<Color, Int32>();

        List<Color> m_vergebeneFarben = new List<Color>();


        // methoden
        public CFarboptimierung(int nAnzRegionen)
        {
            m_nAnzRegionen = nAnzRegionen;

            // Farben
            m_baseColors = null;
            m_nBaseColors = 0;

            // SubFarben
            m_fSaturation = DEF_SATURATION;         // saturation
            m_fLuminance = DEF_LUMINANCE;       // luminance
        }
        

        public void SetBaseColors(Color[] baseColors)
        {
            this.m_baseColors = baseColors;
            // A null array is accepted and makes every index fall back to a generated hue.
            this.m_nBaseColors = baseColors == null ? 0 : baseColors.Length;
        }

        public Color GetBaseColor(int n)
        {
            // Indices past the end of the base colour array get an evenly spaced hue with the
            // current luminance and saturation instead.
            if (null != m_baseColors && n < m_nBaseColors)
                return m_baseColors[n];
            
            return Color.FromHLS(GetBaseHue(n), m_fLuminance, m_fSaturation);
        }

        public Color GetNextSubcolor(int n)
        {
            int nSubColorCount;
            // The count read before the increment selects the offset, so the first call for an
            // index returns the unshifted sub-colour (luminance 0.694, saturation 0.502) and the
            // second is 0.1 lower in luminance.
            if (!m_subColorCounts.TryGetValue(n, out nSubColorCount))
                m_subColorCounts[n] = nSubColorCount = 0;

            m_subColorCounts[n] = nSubColorCount + 1;

            // The hue comes from the base colour or the even spread, so all sub-colours of one
            // index share its hue and vary only in luminance and saturation.
            return Color.FromHLS(GetBaseHue(n),
                DEF_SUBCOLOR_LUMINANCE + GetLumenOffset(nSubColorCount),
                DEF_SUBCOLOR_SATURATION + GetSatOffset(nSubColorCount));
        }

        public Color GetNextSubcolor(Color farbe)
        {
            int nSubColorCount;
            if (!m_subColorCountsClr.TryGetValue(farbe, out nSubColorCount))
                m_subColorCountsClr[farbe] = nSubColorCount = 0;

            m_subColorCountsClr[farbe] = nSubColorCount + 1;

            // Steps from the colour's own brightness and saturation and clamps both to 0..1, so
            // counts past the table still produce a usable colour.
            return Color.FromHLS(farbe.GetHue(),
                Force(farbe.GetBrightness() + GetLumenOffset(nSubColorCount), 0f, 1f),
                Force(farbe.GetSaturation() + GetSatOffset(nSubColorCount), 0f, 1f));
        }

        /// <summary>
        /// Places a sub-colour on an ellipse around the given colour in the saturation/luminance
        /// plane, with dWinkel in degrees choosing the point; the centre and radii are first pulled
        /// in from the limits. Example: saturation 0.8 and luminance 0.5 move the saturation centre
        /// to 0.75 with radius 0.25, so angle 0 gives saturation 1.0 and angle 90 gives luminance
        /// 0.6 at saturation 0.75.
        /// </summary>
        public Color GetNextSubcolor(Color farbe, double dWinkel)
        {
            float fSatFarbRadius = 0.4f;
            float fLumFarbRadius = 0.1f;

            float sat = farbe.GetSaturation();
            float lum = farbe.GetBrightness();
            float hue = farbe.GetHue();

            // If centre plus radius would pass 1, the centre moves down by a quarter of the
            // overshoot and the radius shrinks so the top of the range lands exactly on 1.
            float dSat = sat + fSatFarbRadius - 1f;
            if (dSat > 0)
            {
                sat -= dSat / 4f;
                fSatFarbRadius = 1f - sat;
            }

            // Lower saturation bound: 80% of the original saturation capped at 0.26, but not below
            // the 0.1 luminance radius; the next block keeps the bottom of the range on this bound
            // in the same way.
            float fMinSub_Sat = Math.Max(fLumFarbRadius, Math.Min(MIN_SUBCOLOR_SATURATION, farbe.GetSaturation() * 0.8f));
            float dSat2 = sat - fSatFarbRadius - fMinSub_Sat;
            if (dSat2 < 0)
            {
                sat -= dSat2 / 4f;
                fSatFarbRadius = sat - fMinSub_Sat;
            }

            // The same quarter-shift keeps the luminance range inside 0.07..0.93.
            float dLum = lum + fLumFarbRadius - MAX_SUBCOLOR_LUMINANCE;
            if (dLum > 0)
            {
                lum -= dLum / 4f;
                fLumFarbRadius = MAX_SUBCOLOR_LUMINANCE - lum;
            }

            float dLum2 = lum - fLumFarbRadius - MIN_SUBCOLOR_LUMINANCE;
            if (dLum2 < 0)
            {
                lum -= dLum2 / 4f;
                fLumFarbRadius = lum - MIN_SUBCOLOR_LUMINANCE;
            }

            float fSat = Force(sat + (float)Math.Cos(GRADTOBOG(dWinkel)) * fSatFarbRadius, 0f, 1f);
            float fLum = Force(lum + (float)Math.Sin(GRADTOBOG(dWinkel)) * fLumFarbRadius, 0f, 1f);
            // The hue wobbles by up to ±3 degrees at seven times the angle's rate; for example,
            // angle 90 gives 630 % 360 = 270 and a shift of −3. Adding 360 before the modulo keeps
            // small hues from going negative.
            double dHueWinkel = (dWinkel * 7d) % 360;
            float fHue = Force(((hue + (float)Math.Sin(GRADTOBOG(dHueWinkel)) * 3f + 360f) % 360f), 0f, 360f);

            return Color.FromHLS(fHue, fLum, fSat);
        }

        /// <summary>
        /// Shortest distance between two hues on the 360-degree circle; for example, 350 and 10
        /// give 20.
        /// </summary>
        private static float Winkeldiff(float a, float b)
        {
            return Math.Min(Math.Abs(a - b), Math.Min(Math.Abs(a + 360f - b), Math.Abs(a - 360f - b)));
        }

        private static float Force(float x, float a, float b)
        {
            return Math.Max(a, Math.Min(b, x));
        }

        /// <summary>
        /// Degrees to radians for Math.Sin and Math.Cos.
        /// </summary>
        private static double GRADTOBOG(double x)
        {
            return x * Math.PI / 180d;
        }


        /// <summary>
        /// Start hue when no neighbour hue is known: a random value in [0, 360) if requested,
        /// otherwise 0.
        /// </summary>
        private static float RndOr0(bool x)
        {
            return x ? (float) (new Random().NextDouble() * 360d) : 0f;
        }

        private static float GetLumenOffset(int n)
        {
            if (n < nAnzPredefOffsets)
                return fLumOffset[n] * DEF_SUBCOLOR_LUMFARBRADIUS;
            // Past the predefined table, the step cycles through sine and cosine of the count
            // times 0.749 at the same radius.
            return (float)Math.Sin(n * 0.749) * DEF_SUBCOLOR_LUMFARBRADIUS;
        }

        private static float GetSatOffset(int n)
        {
            if (n < nAnzPredefOffsets)
                return fSatOffset[n] * DEF_SUBCOLOR_SATFARBRADIUS;
            return (float)Math.Cos(n * 0.749) * DEF_SUBCOLOR_SATFARBRADIUS;
        }

        private static float GetHueOffset(int n)
        {
            if (n < nAnzPredefOffsets)
                return fHueOffset[n] * 7f;
            return 0f;
        }
        /// <summary>
        /// Evenly spread hues; for example, with 4 regions index 1 gets 90 degrees. The division is
        /// in double, so zero regions yields infinity or NaN rather than an exception.
        /// </summary>
        private float GetBaseHue(int n)
        {
            if (null != m_baseColors && n < m_nBaseColors)
            {
                Color baseColor = m_baseColors[n];
                return baseColor.GetHue();
            }

            else return (float)(n * 360.0 / m_nAnzRegionen);
        }

        /// <summary>
        /// NaN marks a region whose hue has not been assigned yet.
        /// </summary>
        /// <summary>
        /// Escape (27) is down. Where user32 is not there (Mono on Linux) no key can be read, and
        /// the run goes on.
        /// </summary>
        static bool IsEscapeDown()
        {
            try
            {
                return WinApi.Win32.GetAsyncKeyState(27) != 0;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return false;
            }
        }

        static bool IsValidHue(float[] fHues, uint f)
        {
            // Fixed-colour regions are valid from the start, and others become valid once the
            // first pass reaches them, so later regions see more neighbour hues.
            return !Single.IsNaN(fHues[f]);
        }

        /// <summary>
        /// The shared list is cleared first because the caller reuses one list object for every
        /// region.
        /// </summary>
        static void GetNachbarn(uint dwGebIdx, INachbarEnumerator ne, List<uint> nachbarsnachbarn)
        {
            nachbarsnachbarn.Clear();
            ne.GetNachbarn(dwGebIdx, nachbarsnachbarn);
        }

        /// <summary>
        /// Collects direct neighbours plus each neighbour's neighbours without removing duplicates;
        /// the region itself can appear as a neighbour's neighbour, so callers filter it out.
        /// </summary>
        static void GetNachbarsnachbarnWithDuplicates(uint dwGebIdx, INachbarEnumerator ne, List<uint> nachbarsnachbarn)
        {
            nachbarsnachbarn.Clear();

            List<uint> nachbarn = new List<uint>();
            List<uint> lTemp = new List<uint>();

            ne.GetNachbarn(dwGebIdx, nachbarn);
            nachbarsnachbarn.AddRange(nachbarn);

            int nAnzNachbarn = nachbarn.Count;
            for (int i = 0; i < nAnzNachbarn; ++i)
            {
                lTemp.Clear();
                ne.GetNachbarn(nachbarn[i], lTemp);
                nachbarsnachbarn.AddRange(lTemp);

            }
        }

        /// <summary>
        /// Sorts the hues in place and returns the midpoint of the widest gap between consecutive
        /// hues, wrapping at 360, with half that gap in fMinAbstand. Example: hues 10, 100 and 350
        /// have gaps 90, 250 and 20, so the result is 225 with fMinAbstand 125.
        /// </summary>
        static float GetMaxAussenseiter(float[] fs, out float fMinAbstand, bool bDoABitRandom)
        {
            int n = fs.Length;
            Array.Sort(fs);

            float fAussenseiter = 0f;

            float fResulting = 0f;
            fMinAbstand = 360f;

            // With no neighbour hues, fMinAbstand stays 360, so the caller's 45-degree retry check
            // cannot fire.
            if (0 == n)
                return RndOr0(bDoABitRandom);

            for (int i = 0; i < n; ++i)
            {
                // The modulo pairs the last hue with the first, and adding 360 turns that
                // wrap-around difference into a positive gap.
                float d = (fs[(i + 1) % n] - fs[i]);
                if (d < 0)
                    d += 360f;

                if (d > fAussenseiter)
                {
                    fAussenseiter = d;
                    fMinAbstand = d / 2f;
                    // Midpoint of the gap; for a wrapping gap the sum is shifted by 360 so the
                    // result stays within 0..360. For example, the gap from 300 to 250 gives 95,
                    // and the gap from 200 to 100 gives 330.
                    if (fs[(i + 1) % n] >= fs[i])
                        fResulting = (fs[(i + 1) % n] + fs[i]) / 2f;
                    else if (fs[(i + 1) % n] > Math.Abs(360f - fs[i]))
                        fResulting = (fs[(i + 1) % n] + fs[i] - 360f) / 2f;
                    else
                        fResulting = (fs[(i + 1) % n] + fs[i] + 360f) / 2f;
                }
            }

            // Every gap is zero, as with one hue or identical hues, so the result is a hue 120
            // degrees away; for example, 50 gives 170.
            if (0 == fAussenseiter)
            {
                fMinAbstand = 120f;
                return (fs[0] < 180) ? (fs[0] + 120) : (fs[0] - 120);
            }

            return fResulting;
        }

        /// <summary>
        /// Restarts every index's and every colour's sub-colour sequence at the first offset.
        /// </summary>
        public void ResetSubcolors()
        {
            m_subColorCounts.Clear();
            m_subColorCountsClr.Clear();
        }

        public float GetSaturation()
        {
            return m_fSaturation;
        }

        public void SetSaturation(float f)
        {
            m_fSaturation = f;
        }

        public float GetLuminance()
        {
            return m_fLuminance;
        }

        public void SetLuminance(float f)
        {
            m_fLuminance = f;
        }

        /// <summary>
        /// Changes the divisor for evenly spread hues in GetBaseHue.
        /// </summary>
        public void SetAnzRegionen(int nAnzRegionen)
        {
            m_nAnzRegionen = nAnzRegionen;
        }

        /// <summary>
        /// Writes a new array to farben only when the run completes; an Escape abort leaves the
        /// caller's array as it was. Regions with a fixed colour keep that colour exactly.
        /// </summary>
        public void CalcBaseColors(int dwAnzGebiete, INachbarEnumerator ne, ref Color[] farben,
            bool bUseNachbarsnachbarn = false, bool bDoABitRandom = true)
        {
            float[] fHueNextPhase = new float[dwAnzGebiete];
            float[] _fLum = new float[dwAnzGebiete];
            float[] _fSat = new float[dwAnzGebiete];

            List<uint> nachbarn = new List<uint>();
            List<uint> nachbarsnachbarn = new List<uint>();
            
            float fMinAbstand;
            float fSat = m_fSaturation;
            
            List<float> hues = new List<float>();

            CFarbOptHelpStruct[] fhs = new CFarbOptHelpStruct[dwAnzGebiete];

            uint i;
            
            for (int k = 0; k < dwAnzGebiete; ++k)
                fHueNextPhase[k] = Single.NaN;

            for (i = 0; i < dwAnzGebiete; ++i)
            {
                fhs[i] = new CFarbOptHelpStruct();

                fhs[i].dw = i;
                fhs[i].fKoor = ne.GetMittelpunkt(i).X;

                Color fixedColor = ne.GetFixedColor(i);

                // Fixed colours seed hue and luminance so that free neighbours avoid them; these
                // regions are skipped in every later pass.
                if (fixedColor != Color.Empty)
                {
                    fHueNextPhase[i] = fixedColor.GetHue();
                    _fLum[i] = fixedColor.GetBrightness();
                }
            }

            // A CFarbOptHelpStruct instance serves as its own comparer, so regions are visited
            // from left to right by centre X.
            Array.Sort(fhs, new CFarbOptHelpStruct());

            bool bBreakAll = false;

            // In the first pass, neighbours not yet visited have no hue; later passes recompute
            // each hue against the current hues of all neighbours.
            for (int k = 0; k < 3; ++k)
            {
                if (bBreakAll)
                    break;

                for (i = 0; i < dwAnzGebiete; ++i)
                {
                    if (bBreakAll)
                        break;
                    
                    uint h = fhs[i].dw;
                    fSat = m_fSaturation;

                    // alreade determined due to situation
                    Color fixedColor = ne.GetFixedColor(h);
                    if (fixedColor != Color.Empty)
                        continue;

                    // With bUseNachbarsnachbarn the first attempt looks at two rings of
                    // neighbours; bRepeat is cleared after that attempt, so the loop runs at most
                    // twice.
                    bool bRepeat = bUseNachbarsnachbarn;

                    bool bDoRepeat;
                    do
                    {
                        bDoRepeat = false;

                        if (bRepeat)
                            GetNachbarsnachbarnWithDuplicates(h, ne, nachbarsnachbarn);
                        else GetNachbarn(h, ne, nachbarsnachbarn);

                        hues.Clear();

                        int nAnzNachbarsnachbarn = nachbarsnachbarn.Count;
                        // The region's own previous hue is excluded so that it does not count as a
                        // neighbour.
                        for (int j = 0; j < nAnzNachbarsnachbarn; ++j)
                            if (IsValidHue(fHueNextPhase, nachbarsnachbarn[j]) && nachbarsnachbarn[j] != h)
                                hues.Add(fHueNextPhase[(int) nachbarsnachbarn[j]]);


                        fHueNextPhase[h] = GetMaxAussenseiter(hues.ToArray(), out fMinAbstand, bDoABitRandom);

                        // If the widest gap leaves less than 45 degrees on each side and a
                        // neighbour's hue lies within 45 degrees, the region is recomputed from
                        // direct neighbours only.
                        if (bRepeat)
                            if (fMinAbstand < 45)
                            {
                                GetNachbarn(h, ne, nachbarn);

                                int nAnzNachbarn = nachbarn.Count;
                                for (int j = 0; j < nAnzNachbarn; ++j)
                                    if (IsValidHue(fHueNextPhase, nachbarsnachbarn[j]) &&
                                        (Winkeldiff(fHueNextPhase[h], fHueNextPhase[(int) nachbarsnachbarn[j]]) < 45f)
                                        && (nachbarsnachbarn[j] != h))
                                    {
                                        bDoRepeat = true;
                                        break;
                                    }
                            }

                        bRepeat = false;

                        // Escape aborts only while focus is in a child of the foreground window;
                        // bBreakAll then stops every loop, and the method returns before writing
                        // farben.
                        if (IsEscapeDown())
                        {
                            // check ESCAPE key for application global [if necessary]
                            {
                                {
                                    if (
                                        WinApi.Win32.IsChild(WinApi.Win32.GetForegroundWindow(),
                                            WinApi.Win32.GetFocus()))
                                    {
                                        bBreakAll = true;
                                    }
                                }
                            }
                        }
                    } while (bDoRepeat && !bBreakAll);
                }
            }

            // A free region that shares exactly the same hue as a neighbour shifts luminance and
            // saturation by 0.05: lighter when neighbours below the default luminance are at least
            // as many as those above, darker otherwise.
            for (i = 0; i < dwAnzGebiete; ++i)
            {
                if (bBreakAll)
                    break;
                uint h = fhs[i].dw;
                _fSat[h] = m_fSaturation;
                Color fixedColor = ne.GetFixedColor(h);
                if (fixedColor != Color.Empty)
                    continue;

                _fLum[h] = m_fLuminance;
                // Neighbours not yet visited in this loop still hold luminance 0 and so count
                // toward nLighter; visited ones carry their ±0.05 shift.
                int nLighter = 0;
                int nDarker = 0;
                nachbarn.Clear();

                ne.GetNachbarn(h, nachbarn);

                int nAnzNachbarn = nachbarn.Count;
                for (int j = 0; j < nAnzNachbarn; ++j)
                {
                    if (null != fHueNextPhase[nachbarn[j]] && (0 == Winkeldiff(fHueNextPhase[nachbarn[j]],
                            fHueNextPhase[h])))
                    {
                        if (_fLum[nachbarn[j]] > m_fLuminance)
                            ++nDarker;
                        else if (_fLum[nachbarn[j]] < m_fLuminance)
                            ++nLighter;
                    }
                }

                if (nLighter != 0 || nDarker != 0)
                {
                    if (nLighter >= nDarker)
                    {
                        _fLum[h] += 0.05f;
                        _fSat[h] += 0.05f;
                    }
                    else if (nLighter < nDarker)
                    {
                        _fLum[h] -= 0.05f;
                        _fSat[h] -= 0.05f;
                    }
                }
            }

            if (bBreakAll)
                return;

            farben = new Color[dwAnzGebiete];

            for (i = 0; i < dwAnzGebiete; ++i)
            {
                Color fixedColor = ne.GetFixedColor(i);
                if (fixedColor != Color.Empty)
                {
                    farben[i] = fixedColor;
                    continue;
                }

                // Negative hues are moved into 0..360, and the nudged luminance and saturation are
                // clamped to 0..1 for FromHLS.
                if (fHueNextPhase[i] < 0)
                    fHueNextPhase[i] += 360f;

                farben[i] = Color.FromHLS(fHueNextPhase[i], Force(_fLum[i], 0f, 1f), Force(_fSat[i], 0f, 1f));
            }

            fHueNextPhase = null;
            _fLum = null;
            _fSat = null;
        }

        /// <summary>
        /// Orders point indices along the longer side of the bounding box, then interleaves them in
        /// strides of g so that consecutive output entries lie far apart. Example: 10 points give h
        /// = 2 and g = 5, producing the sorted positions in the order 0,5,1,6,2,7,3,8,4,9.
        /// </summary>
        public static void GetGoodSort(PointF[] fptArray, RectangleF frtBounding, out uint[] indizes)
        {
            int m = 0;
            int j;

            bool bIsHoriz = frtBounding.Width > frtBounding.Height;
            CFarbOptHelpStruct[] hfuehelp = new CFarbOptHelpStruct[fptArray.Length];
            indizes = new uint[fptArray.Length];

            for (j = 0; j < fptArray.Length; ++j)
            {
                hfuehelp[j] = new CFarbOptHelpStruct();
                hfuehelp[j].dw = (uint) j;
                hfuehelp[j].fKoor = bIsHoriz ? fptArray[j].X : fptArray[j].Y;
            }
            Array.Sort(hfuehelp, new CFarbOptHelpStruct());


            // h is at least 2, so with fewer than two points g is 0, nothing is written and
            // indizes stays all zeros.
            int h = Math.Max(hfuehelp.Length/10, 2);
            int g = hfuehelp.Length/h;

            for (j = 0; j < g; ++j)
            {
                // i runs up to h inclusive to pick up the remainder when the length is not a
                // multiple of g; for example, 25 points with g = 12 reach position 24. Positions
                // past the end are skipped.
                for (int i = 0; i <= h; ++i)
                    if ((i*g + j) < hfuehelp.Length)
                        if ((i*g + j) < ((i + 1)*g))
                            indizes[m++] = hfuehelp[i*g + j].dw;
            }
        }
    }

    /// <summary>
    /// Holds a sort key and a region index; an instance also acts as the IComparer, ordering by
    /// fKoor ascending. Array.Sort does not keep the order of equal keys.
    /// </summary>
    class CFarbOptHelpStruct : IComparer
    {
        public float fKoor;
        public uint dw;

        public int Compare(Object a, Object b)
        {
            CFarbOptHelpStruct fa = (CFarbOptHelpStruct) a;
            CFarbOptHelpStruct fb = (CFarbOptHelpStruct) b;

            if (fa.fKoor < fb.fKoor)
                return -1;
            if (fa.fKoor > fb.fKoor)
                return 1;

            return 0;
        }
    }


    /// <summary>
    /// Supplies the region graph: neighbour indices appended to a given list, a centre point per
    /// region, and an optional fixed colour.
    /// </summary>
    public abstract class INachbarEnumerator
    {
        public abstract void GetNachbarn(uint dw, List<uint> nachbarn);
        public abstract PointF GetMittelpunkt(uint dw);

        /// <summary>
        /// Color.Empty means no fixed colour; an override pins a region's colour, which
        /// CalcBaseColors copies unchanged and uses as a neighbour hue.
        /// </summary>
        public virtual Color GetFixedColor(uint dw)
        {
            return Color.Empty;
        }

    }
}
