namespace BriveVik.Maps.Aggregation.Algorithms;

/// <summary>
/// A plain integer cursor for CGeographie.GetFirstAreaEbene and GetNextAreaEbene. It starts at 0,
/// and the first step moves it to 1.
/// </summary>
public class CGeoEnumerator
{
    private int n;

    public CGeoEnumerator()
    {
        this.n = 0;
    }

    public int GetPos()
    {
        return (this.n);
    }

    public void SetPos(int p)
    {
        this.n = p;
    }

    public void Inc()
    {
        this.n++;
    }

    public void Dec()
    {
        this.n--;
    }

    public void Reset()
    {
        this.n = 0;
    }
}
