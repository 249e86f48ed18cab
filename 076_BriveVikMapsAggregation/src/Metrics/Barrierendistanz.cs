/*
 * Passes a new EuklidischeDistanz to the BaseBarrierendistanz constructor; barrier layers are
 * added afterwards, for example by BarrierendistanzProvider.Initialize.
 */
using System.Windows.Forms;

using BriveVik.Geometry;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Aggregation.Metrics
{
    /// <summary>
    /// Berechnet immer Euklidische Barrierendistanzen.
    /// </summary>
    public class Barrierendistanz : BaseBarrierendistanz
    {
        public Barrierendistanz()
            : base(new EuklidischeDistanz())
        {
        }
    }
}
