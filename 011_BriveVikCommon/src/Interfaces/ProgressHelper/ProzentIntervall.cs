namespace BriveVik.Common.Interfaces.ProgressHelper
{
    /// <summary>
    /// A part (Von..Bis) of an overall progress: a sub step's 0..100 percent are mapped into it.
    /// </summary>
    public class ProzentIntervall
    {
        public ProzentIntervall(float von, float bis)
        {
            Von = von;
            Bis = bis;
        }

        public float Von { get; set; }

        public float Bis { get; set; }

        /// <summary>
        /// Maps a sub step's percentage (0..100) into this interval; null stays null.
        /// </summary>
        public float? GetIntervallProzent(float? prozent)
        {
            if (!prozent.HasValue)
            {
                return null;
            }
            return Von + (Bis - Von) * prozent.Value / 100.0f;
        }
    }
}
