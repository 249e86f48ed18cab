/*
 * Base type for region-building steps: each step gets an Id from a shared static counter, or is
 * given one, and DoIt turns the prior result into a new one.
 */
namespace BriveVik.Drawing.Skia.Internal.RegionStep
{
    public abstract class RegionStepBase
    {
        static int _globalCounter;


        protected RegionStepBase() => Id = _globalCounter++;


        protected RegionStepBase(int Id) => this.Id = Id;


        public int Id { get; }


        public abstract IPathOrRegion DoIt(IPathOrRegion other, bool special = false);
    }
}
