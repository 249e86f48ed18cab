using System;
using System.ComponentModel;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Kennzeichnet die WindowlessComponent als Hilfs-(Ideen-)Komponente.
    /// </summary>
    [Description("Element, das nur für Spezialzwecke exisitiert, aber normalerweise nicht gedruckt oder exportiert wird usw.")]
    public class AuxiliaryComponentAttribute : Attribute
    {
        /// <summary>
        /// Initialisiert die Instanz.
        /// </summary>
        /// <param name="recursive"></param>
        public AuxiliaryComponentAttribute(bool recursive)
        {
            // When true, the marking also applies to child components.
            Recursive = recursive;
        }
        /// <summary>
        /// Ob das Attribut auch für untergeordnete Komponenten gilt.
        /// </summary>
        public bool Recursive { get; set; }
    }
}
