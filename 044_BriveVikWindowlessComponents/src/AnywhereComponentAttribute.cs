using System;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Component steht überall zur Verfuegung.
    /// </summary>
    public class AnywhereComponentAttribute : Attribute
    {
        /// <summary>
        /// Initialisiert die Instanz mit dem angegebenen Wert.
        /// </summary>
        public AnywhereComponentAttribute(bool isAnywhere)
        {
            m_isAnywhere = isAnywhere;
        }

        /// <summary>
        /// Initialisiert die Instanz mit true.
        /// </summary>
        public AnywhereComponentAttribute() : this(true) {}

        private bool m_isAnywhere;
        /// <summary>
        /// Ob die Komponente überall zur Verfügung steht.
        /// </summary>
        public bool Value
        {
            get { return m_isAnywhere; }
        }

        /// <summary>
        /// Bequeme static-Funktion.
        /// </summary>
        public static bool IsAnywhereComponent(object obj)
        {
            if (obj == null)
                return false;

            // Inherited attributes count as well.
            object[] attributesUnknownCount = obj.GetType().GetCustomAttributes(typeof(AnywhereComponentAttribute), true);

            foreach (object attr in attributesUnknownCount)
            {
                //existent funktioniert bisher nur mit einem
                AnywhereComponentAttribute aca = (AnywhereComponentAttribute)attr;
                // Only the first attribute found decides; with none the result is false.
                return aca.Value;
            }
            return false;
        }
    }
}
