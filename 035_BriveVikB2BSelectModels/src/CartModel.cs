/*
 * Pairs the string guid with the list of Selection objects kept under it.
 */
using System.Collections.Generic;

namespace BriveVik.B2BSelect.Models
{
    public class CartModel
    {
        public string guid { get; set; }

        public List<Selection> auswahlen { get; set; }
    }

}
