using System.ComponentModel.Design;

namespace BriveVik.BrinoVik
{
    /// <summary>
    /// Holds no state; only the empty constructor is defined here.
    /// </summary>
    public partial class MFileShortcut
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public MFileShortcut()
        { 
        }
    }
}
