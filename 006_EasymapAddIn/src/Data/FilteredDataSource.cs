namespace Easymap.AddIn.Data
{
    using System.Runtime.InteropServices;
    using Easymap.AddIn.Common;
    using Easymap.AddIn.COM;

    /// <summary>
    /// Datenquelle.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IFilteredDataSource))]
    public class FilteredDataSource : DataSource, IFilteredDataSource
    {
        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="FilteredDataSource" />-Klasse.
        /// </summary>
        internal FilteredDataSource() : base()
        {
        }

        /// <summary>
        /// Ruft die Eigenschaft ab, die festlegt, ob die Zeile auf der Grundlage des festgelegten Filterkriteriums angezeigt wird.
        /// </summary>
        public string FilterExpression
        {
            get
            {
                return CDataSource.FilterExpression;
            }
            // Unlike Filter and FilterAny, this sets the expression on the live source, so views
            // bound to it change too.
            set
            {
                CDataSource.FilterExpression = value;
            }
        }
    }
}
