using System;

namespace BriveVik.Easymap.App.Export
{
    /// <summary>
    /// Beschreibt Attribiute an Klassen, die sich auf mögliche Export-/Druckszenarien beziehen.
    /// </summary>
    /// <remarks>
    /// Das Prinzip ist konträr zur Implementierung von IExportable.
    /// Für IExportable stellt sich eine Komponente als exportierbar dar änhlich Windows Forms mit Icons und Bitmaps.
    /// Die Implementierung von IExportable überlässt es den implementierenden Construct, konkrete Export-Implementierungen
    /// zu benutzen. Diese Implementierer-Entscheidung muss auch keine feste bzw. die einzig mögliche sein.
    /// 
    /// Beim ExportRestrictionAttribute ist es andersherum. Hier lässt sich nachlesen, dass hier keine oder entsprechende
    /// ausgewählte Export-Implementierungen nicht benutzt werden dürfen. 
    /// 
    /// Die im Assembly BriveVik.Easymap.App und BriveVik.Easymap.Melrania.Customizing usw. Im Namespace
    /// BriveVik.Easymap.App.Export hinterlegt Export-Kriterium besagt, das bei einem Export das Attribut
    /// mit AffectedExports.Any  geprüft und bewertet werden muss. Die Bewertung sagt aus, ob der Export jeglicher Art
    /// erfolgen darf oder nicht. 
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class)]
    public class ExportRestrictionAttribute : Attribute
    {
        #region Constructors

        public ExportRestrictionAttribute(AffectedExports affectedExports)
        {
            this.AffectedExports = affectedExports;
        }

        public ExportRestrictionAttribute(AffectedExports affectedExports, string hint)
            : this(affectedExports)
        {
            Hint = hint;
        }

        #endregion

        #region Properties

        public AffectedExports AffectedExports { get; private set; }

        public string Hint { get; private set; }

        #endregion

        #region Static Members

        public static bool IsExportForbidden(object obj, AffectedExports exportType)
        {
            // A null object throws instead of counting as not forbidden.
            if (obj == null)
                throw new ArgumentNullException("obj");

            var result = IsExportForbidden(obj.GetType(), exportType);
            return result;
        }

        public static bool IsExportForbidden(Type type, AffectedExports exportType)
        {
            string s;
            return IsExportForbidden(type, exportType, out s);
        }

        public static bool IsExportForbidden(Type type, AffectedExports exportType, out string hint)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            hint = null;
            // Attributes inherited from base classes count as well.
            var objects = type.GetCustomAttributes(typeof(ExportRestrictionAttribute), true);

            foreach (ExportRestrictionAttribute eraent in objects)
            {
                // Forbidden only when one attribute covers all requested flags. Example: an
                // attribute with flag A, queried with A|B, gives false. The hint comes from the
                // first attribute that matches.
                if ((eraent.AffectedExports & exportType) == exportType)
                {
                    hint = eraent.Hint;
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
