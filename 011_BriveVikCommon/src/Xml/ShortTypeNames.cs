using BriveVik.Common.Logging;
using System;
using System.Text;

namespace BriveVik.Common.Xml
{
    /// <summary>
    /// Hilft beim Speichern von Typnamen in Attributen. Oft brauchen die gespeicherten Attribute
    /// den Namen des Typs der gespeicherten Instanz. Nun kann es aber passieren, dass Assemblies
    /// neu name-signed werden. Dann muss nicht nur die Assembly storagehandler.dll gespeichert werden,
    /// sondern auch gespeichert werden, mit welchem Security-Token die Assembly signiert wurde.
    /// Um das etwas erträglicher zu machen, werden die Typnamen ohne jegliche Security-Infos gespeichert.
    /// </summary>
    public static class ShortTypeNames
    {
        /// <summary>
        /// Gives "Namespace.Type, AssemblyName" without version, culture or public key token.
        /// Generic arguments are shortened recursively: List of int gives
        /// "System.Collections.Generic.List`1[[System.Int32, mscorlib]], mscorlib" on the .NET
        /// Framework.
        /// </summary>
        public static String GetShortTypeName(this Type t)
        {
            string assemblyName = t.Assembly.GetName().Name;
            if (!t.IsGenericType)
            {
                // Only asserts; GAC reference types are still named.
                TraceHelper.Assert((t.Assembly.GlobalAssemblyCache == false) || t.IsValueType, "Achtung: Globale Typen sollten nicht serialisiert werden!");
                return t.FullName + ", " + assemblyName;
            }

            Type[] genericTypes = t.GetGenericArguments();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < genericTypes.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                sb.Append('[');
                sb.Append(ShortTypeNames.GetShortTypeName(genericTypes[i]));
                sb.Append(']');
            }
            Type td = t.GetGenericTypeDefinition();
            System.Reflection.Assembly genAssembly = td.Assembly;
            String genericAssemblyName = genAssembly.GetName().Name;
            string fn = String.Format("{0}[{1}], {2}", td.FullName, sb.ToString(), genericAssemblyName);
            return fn;
        }
    }
}
