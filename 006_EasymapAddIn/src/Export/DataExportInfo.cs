using System.Runtime.InteropServices;
using Easymap.AddIn.Common;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A base class for data export.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IDataExportInfo))]
    public abstract class DataExportInfo : BaseObject, global::Easymap.AddIn.COM.IDataExportInfo
	{
		/// <summary>
		/// The document whose data the subclass exports.
		/// </summary>
		protected Document _Document;
        #region Constructor
        /// <summary>
        /// Each subclass writes its own file format.
        /// </summary>
        internal abstract void ExportData();
		internal DataExportInfo(Document doc)
		{
			_Document = doc;
			// Formatted values are on by default; raw values must be asked for.
			UseFormattedValues = true;
			// Starts with an empty writable list that callers fill before export.
			DataSources = new LTComponentArrayWriteable();
		}
        #endregion
        #region string Filename
        /// <summary>
        /// Gets or sets the Filename.
        /// </summary>
        /// <value>
        /// The Filename.
        /// </value>
        public string Filename
        {
            get;
            set;
        }
        #endregion
        #region bool UseFormattedValues
        /// <summary>
        /// Gets or sets the UseFormattedValues.
        /// </summary>
        /// <value>
        /// The UseFormattedValues.
        /// </value>
        public bool UseFormattedValues { get; set; }		
		#endregion
        #region LTComponentArrayWriteable DataSources
        /// <summary>
        /// Gets or sets the DataSources.
        /// </summary>
        /// <value>
        /// The DataSources.
        /// </value>
        public LTComponentArrayWriteable DataSources { get; private set; }
        #endregion
    }
}
