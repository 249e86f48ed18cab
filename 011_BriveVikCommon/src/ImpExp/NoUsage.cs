namespace BriveVik.Common.ImpExp
{
    /// <summary>
    /// The usage of a column that is not used by the import; any number of columns may have it.
    /// </summary>
    public class NoUsage : IUsage
    {
        public string Description
        {
            get { return "Keine Verwendung"; }
        }

        public bool Singleton
        {
            get { return false; }
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
