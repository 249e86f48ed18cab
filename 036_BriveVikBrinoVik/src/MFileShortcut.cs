using System.ComponentModel.Design;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Holds no state; only the empty constructor is defined here.
    /// </summary>
    public class MFileShortcut
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public MFileShortcut()
        { 
        }
    }
}
