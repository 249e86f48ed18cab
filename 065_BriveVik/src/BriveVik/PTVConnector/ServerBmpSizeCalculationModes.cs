/*
 * Lists server bitmap sizing modes in numbered groups: Classic 0 and Calculated 1, fixed sizes 10
 * to 14, and detail variants 20 to 25.
 */
namespace BriveVik.PTVConnector
{
    public enum ServerBmpSizeCalculationModes
    {
        Classic,
        Calculated,
        Fixed_500 = 10,
        Fixed_1000,
        Fixed_2000,
        Fixed_4000,
        Fixed_8000,
        Calculated_MehrDetails1 = 20,
        Calculated_MehrDetails2,
        Calculated_MehrDetails3,
        Calculated_WenigerDetails1,
        Calculated_WenigerDetails2,
        Calculated_WenigerDetails3
    }
}
