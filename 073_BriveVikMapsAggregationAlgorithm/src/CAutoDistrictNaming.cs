/*
 * Sets each district's table text from the names of the finest-level areas inside it, and reports
 * progress after every district.
 */
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    /// <summary>
    /// Names the districts of a level after a town inside them: the base area with the greatest
    /// weight (on a level without weights, the largest one) gives its name to the district.
    /// </summary>
    public class CAutoDistrictNaming
    {
        public static void GenerateStadtNamesForDistricts(CGeoEbeneExt pEbene, CGeographie pGeo, IAutoDistrictNamingCallback pCallback)
        {
            CGeoEbeneExt pBasis = pGeo.GetFeinsteEbene();
            // Nothing to do without a level or a finest level, or when asked to name the finest
            // level itself.
            if (pEbene == null || pBasis == null || pEbene == pBasis)
                return;

            // Weights are read only when the finest level has a structure; otherwise every area
            // weighs 1 and area size alone decides.
            bool bMitWichte = pBasis.GetStruktur() != null;
            int nAnz = pEbene.GetAnzahlGebiete();
            for (uint dwDistrikt = 0; dwDistrikt < nAnz; dwDistrikt++)
            {
                string strDummy = null;
                // Missing elements and the "unassigned" district keep their names.
                if (pEbene.GetAreatext(dwDistrikt, ref strDummy) && !(pEbene.IndexToKey(dwDistrikt) is System.DBNull))
                {
                    string strStadt = null;
                    // Starting at the minimum values lets the first named candidate win.
                    float fBestWichte = float.MinValue;
                    double dBestFlaeche = double.MinValue;

                    CGeoEnumerator e = new CGeoEnumerator();
                    for (uint dw = pEbene.GetFirstAreaIn(ref e, pBasis, dwDistrikt); dw != uint.MaxValue; dw = pEbene.GetNextAreaIn(ref e))
                    {
                        string strName = "";
                        if (!pBasis.GetAreatext(dw, ref strName) || string.IsNullOrEmpty(strName))
                            continue;

                        float fWichte = bMitWichte ? pBasis.GetWichte(dw) : 1;
                        // The absolute value makes the comparison independent of polygon
                        // orientation, whose signed area can be negative.
                        double dFlaeche = System.Math.Abs(pBasis.GetAreaFPolygon(dw).Area);
                        if (fWichte > fBestWichte || (fWichte == fBestWichte && dFlaeche > dBestFlaeche))
                        {
                            fBestWichte = fWichte;
                            dBestFlaeche = dFlaeche;
                            strStadt = strName;
                        }
                    }

                    if (!string.IsNullOrEmpty(strStadt))
                        pEbene.SetTabletext(dwDistrikt, strStadt);
                }

                if (pCallback != null)
                    pCallback.AutoDistictNamingPercentReady((dwDistrikt + 1) * 100L / nAnz);
            }
        }
    }
}
