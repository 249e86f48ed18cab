/*
 * Lists the area ebenen of the logical layer's geography as choices, pairing each ebene number
 * with a label made of that number and the ebene's plural name.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Common.PropertyGrid;
using System.Security.AccessControl;


namespace BriveVik.Maps.Providers.MELRANIA.Converter
{
    public class AreaEbeneConverter : MelraniaBaseConverter
    {
        public override void FillValues(MelraniaLogicalLayer ll)
        {
            MGeographie geo = ll.Geographie;
            // The loop starts at 1, so ebene 0 is never offered: for a count of 4, the entries are
            // 1, 2 and 3.
            for (ushort rc = 1;rc <  geo.GetAreaEbenenCount();rc++)
            {
                MGeoEbene eb = geo.GetEbene(rc, true);
                sBezeichnungen.Add(string.Format("{0} {1}", rc, eb.GetPlurName()));
                sNumbers.Add(rc);
            }
        }
    }
}
