namespace BriveVik.Maps.Aggregation.Algorithms;

/// <summary>
/// Plain pair of integers, used by COptimierungsSequencer for index pairs.
/// </summary>
internal class CIntPair
{
    public int a;
    public int b;

    public CIntPair()
    {
        this.a = this.b = 0;
    }

    public CIntPair(int a, int b)
    {
        this.a = a;
        this.b = b;
    }
}
