/*
 * Reads and writes Icon's private ownHandle flag through reflection, caching the field lookup for
 * both extension methods.
 */
using System.Drawing;
using System.Reflection;

namespace System.Windows.Forms
{
   public static class IconExtensions
   {
      static FieldInfo _ownHandleField;

      static FieldInfo OwnHandleField
      {
         get
         {
            if (_ownHandleField != null)
            {
               return _ownHandleField;
            }
            // If Icon has no such field, this stays null and the lookup is retried on every
            // access.
            _ownHandleField = typeof(Icon).GetField("ownHandle", BindingFlags.Instance | BindingFlags.NonPublic);
            return _ownHandleField;
         }
      }

      public static void SetAutodisposeHandle(this Icon i, bool b)
      {
         // Without the field, setting does nothing and reading returns false.
         if (OwnHandleField != null)
         {
            OwnHandleField.SetValue(i, b);
         }
      }

      public static bool GetAutodisposeHandle(this Icon i)
      {
         return OwnHandleField != null && (bool)OwnHandleField.GetValue(i);
      }
   }
}
