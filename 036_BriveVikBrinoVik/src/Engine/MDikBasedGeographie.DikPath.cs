using System;

namespace BriveVik.BrinoVik
{
    public partial class MDikBasedGeographie
    {
        /// <summary>
        /// The folder of the DIK data shared by all DIK geographies; empty until a folder is set.
        /// </summary>
        public static String DikPath { get; set; } = "";
    }
}
