/*
 * A plain list of strings that serves as QueryModel's branchen filter, adding nothing to
 * List<string>.
 */
using System.Collections.Generic;

namespace BriveVik.B2BSelect.Models
{
    public class BrancheSelect : List<string>
    {
        public BrancheSelect()
        {
        }
    }
}
