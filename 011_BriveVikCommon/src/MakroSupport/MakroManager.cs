/*
 * Holds a replaceable, name-keyed dictionary of IMakro entries; here ParseTags returns null and
 * BuildString returns an empty string, both virtual for subclasses.
 */
using System.Collections.Generic;

namespace BriveVik.Common.MakroSupport
{
    public class MakroManager
    {
        Dictionary<string, IMakro> m_Makros = new Dictionary<string, IMakro>();

        public Dictionary<string, IMakro> Makros
        {
            get { return m_Makros; }
            set { m_Makros = value; }
        }

        protected virtual List<string> ParseTags(string text) => null;

        public virtual string BuildString(string text)
        {
            return "";
        }
    }
}
