/*
 * Plain settable implementation of ICompoundContextInfos holding visibility, reliability and
 * deletion flags.
 */
namespace BriveVik.Maps.Providers
{
    public class DefaultCompoundContextInfos : ICompoundContextInfos
    {
        public bool EffectiveVisible { get; set; }

        public bool IsEffectiveVisibleReliable { get; set; }

        public bool Deleted { get; set; }
    }
}
