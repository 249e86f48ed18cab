/*
 * Lets a style class name the property that holds its unit, and resolves that name by reflection
 * to read or set the unit on any object. The lookup includes inherited attributes, so a derived
 * style picks up its base class's declaration.
 */
using System;
using System.Linq;
using System.Reflection;

namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// Gestattet dem Implementierer einer Stil-Klasse, ein Attribut einzuführen, das verrät, über welche Eigenschaft die Stil-Klasse ihre Einheit angibt.
    /// </summary>
    public class UnitPropertyAttribute : Attribute
    {
        public UnitPropertyAttribute(string unitPropertyName)
        {
            this.UnitPropertyName = unitPropertyName;
        }

        public string UnitPropertyName { get; private set; }

        public static string GetUnitPropertyName(Type styleType)
        {
            // If several attributes are found, the first one wins; if there are none, the result
            // is null.
            UnitPropertyAttribute attr = styleType.GetCustomAttributes(typeof(UnitPropertyAttribute), true).FirstOrDefault() as UnitPropertyAttribute;

            return attr == null ? null : attr.UnitPropertyName;
        }

        /// <summary>
        /// Returns defaultValue for a null object or for a type without the attribute.
        /// </summary>
        public static Units GetUnit(object objWithUnit, Units defaultValue)
        {
            if (objWithUnit == null)
                return defaultValue;

            var type = objWithUnit.GetType();
            var unitPropName = GetUnitPropertyName(type);

            if (unitPropName == null)
                return defaultValue;

            var propInfo = type.GetProperty(unitPropName);
            // A named property that is missing or cannot be read throws. A readable value that is
            // not a Units, such as null, falls back to defaultValue.
            if (propInfo == null || !propInfo.CanRead)
                throw new InvalidOperationException("820487693284: Das Objekt von Typ " + type.FullName + " liefrt im UnitPropertyName-Attribut eine nicht vorhandene Eigenschaft ('" + unitPropName + "').");

            object v = propInfo.GetValue(objWithUnit);
            if (v is Units)
            {
                var u = (Units)v;
                return u;
            }

            return defaultValue;
        }

        /// <summary>
        /// Versucht, die Einheit im angegebenen Objekt über die im Attribut genannte Eigenschaft zu setzen.
        /// </summary>
        /// <param name="objWithUnit"></param>
        /// <param name="value"></param>
        /// <returns>true, wenn die Einheit gesetzt wurde.</returns>
        public static bool TrySetUnit(object objWithUnit, Units value)
        {
            if (objWithUnit == null)
                return false;

            var type = objWithUnit.GetType();
            var unitPropName = GetUnitPropertyName(type);

            if (unitPropName == null)
                return false;

            var propInfo = type.GetProperty(unitPropName);
            // Only a missing property throws here; a read-only property just returns false.
            if (propInfo == null)
                throw new InvalidOperationException("820487693284: Das Objekt von Typ " + type.FullName + " liefrt im UnitPropertyName-Attribut eine nicht vorhandene Eigenschaft ('" + unitPropName + "').");
            
            if (!propInfo.CanWrite)
                return false;

            // Any exception from the setter is swallowed and reported as false, so callers learn
            // only whether the set took effect.
            try
            {
                propInfo.SetValue(objWithUnit, value);
                return true;
            }
            catch
            {   // ignore
            }

            return false;
        }
    }
}
