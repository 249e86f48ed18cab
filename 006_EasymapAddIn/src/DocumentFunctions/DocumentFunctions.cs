namespace Easymap.AddIn.DocumentFunctions
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Easymap.AddIn.Common;
    using Easymap.AddIn.COM;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.UIElements;
    using BriveVik.Drawing.Winforms;
    using BriveVik.Easymap.App.UIDescriptors;

    /// <summary>
    /// Utility-Funktionen für Dokumente.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDocumentFunctions))]
    public sealed class DocumentFunctions : BaseObject, IDocumentFunctions
    {
        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="DocumentFunctions" />-Klasse, die an das angegebene Dokument gebunden ist.
        /// </summary>
        /// <param name="doc">Das Dokument, von dem die Funktionalitäten ausgehen.</param>
        internal DocumentFunctions(Document doc)
        {
            Document = doc;
        }

        /// <summary>
        /// Das Dokument, von dem die Funktionalitäten ausgehen.
        /// </summary>
        internal Document Document { get; private set; }

        /// <summary>
        /// Ermittelt, falls möglich, die UI-Beschreibung eines Objekts.
        /// </summary>
        /// <param name="obj">Das Quellobjekt.</param>
        /// <returns>Die Beschreibung, wenn möglich, ansonsten <c>null</c>.</returns>
        public ObjectDescription GetObjectDescription(object obj)
        {
            // The object is unwrapped first, so an add-in wrapper is described by the inner object
            // it holds.
            var description = UITypeDescriptor.Default.GetTypeDescription(obj.Unwrap(), null, default(BriveVik.Drawing.Size), false);
            return description == null ? null : new ObjectDescription(description);
        }

        /// <summary>
        /// Ermittelt, falls möglich, die UI-Beschreibung einer Datentabelle.
        /// </summary>
        /// <param name="obj">Die Datentabelle.</param>
        /// <returns>Die Beschreibung, wenn möglich, ansonsten <c>null</c>.</returns>
        public ObjectDescription GetTableDescription(object obj)
        {
            // This uses the table descriptor instead of the general type descriptor, so data
            // tables get their table-specific caption and icon.
            var description = TableUIDescriptor.Default.GetTypeDescription(obj.Unwrap(), null, default(BriveVik.Drawing.Size), false);
            return description == null ? null : new ObjectDescription(description);
        }
    }

    /// <summary>
    /// Bietet zusätzliche Informationen zu einem Objekt.
    /// </summary>
    public class ObjectDescription : StandardOleMarshalObject
    {
        internal TypeDescription _TypeDescription;

        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="ObjectDescription"/>-Klasse.
        /// </summary>
        /// <param name="typeDescription">Die Beschreibung des zu beschreibenden Objekts.</param>
        internal ObjectDescription(TypeDescription typeDescription)
        {
            _TypeDescription = typeDescription;
        }

        /// <summary>
        /// Ruft die Beschriftung des zu beschreibenden Objekts ab.
        /// </summary>
        public string Caption
        {
            get
            {
                return _TypeDescription.Caption;
            }
        }
        /// <summary>
        /// Ruft die umfängliche Beschriftung des zu beschreibenden Objekts ab.
        /// </summary>
        public string FullCaption
        {
            get
            {
                return _TypeDescription.FullCaption;
            }
        }
        /// <summary>
        /// Ruft ein Bild (normalerweise ein Symbol) zur grafischen Beschreibung des Objekttyps ab.
        /// </summary>
        public System.Drawing.Image Image
        {
            get
            {
                // A new image is built on every read, at the description's preferred size on a
                // white background, then converted to a GDI image.
                return _TypeDescription.GetIcon(new IconProviderArgs(_TypeDescription.PreferredImageSize, BriveVik.Drawing.Color.White, WinformsFactory.Default)).ToGDI();
            }
        }
        /// <summary>
        /// Ruft die Kategorien des zu beschreibenden Objekts ab.
        /// </summary>
        public IEnumerable<string> Categories
        {
            get
            {
                // The projection is lazy, so each enumeration reads the current categories again.
                return _TypeDescription.Categories.Select(cat => cat.Caption);
            }
        }

    }
}
