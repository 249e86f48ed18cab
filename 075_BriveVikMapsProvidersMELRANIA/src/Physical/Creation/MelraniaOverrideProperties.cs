/*
 * Keeps string override values in a PropertyBag keyed by the enum member's name, so each member
 * has its own slot; the getter passes null where the setter passes the value.
 */
using BriveVik.Common.Collections;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
   class MelraniaOverrideProperties
   {
      PropertyBag m_propBag = new PropertyBag();
      static string ToKey(MelraniaOverridePropertyTypes t) { return t.ToString(); }

      public void SetPropertyValue(MelraniaOverridePropertyTypes type, string value)
      {
         m_propBag[ToKey(type), value] = value;
      }

      public string GetPropertyValue(MelraniaOverridePropertyTypes type)
      {
         return m_propBag[ToKey(type), null];
      }

   }
}
