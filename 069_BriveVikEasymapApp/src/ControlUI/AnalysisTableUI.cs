using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis;
using BriveVik.Common;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Data.Common;
using BriveVik.Data.List;



namespace BriveVik.Easymap.App.ControlUI
{
	/// <summary>
	/// This class is the UI representation of a AnalysisTable
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class AnalysisTableUI : BaseTableControlUI
	{
	  #region fields

		/// <summary>
		/// Holds designer-created components; InitializeComponent creates the container.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

	  #endregion

	  #region Constructors

		/// <summary>
		/// Initializes a new instance of the AnalysisTableUI class.
		/// </summary>
		public AnalysisTableUI() : base()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
		}
	  #endregion

		protected override string InternalGetTableIconXamlDef()
		{
			// Gives the icon that marks this table as an analysis result.
			return DataManager.Table_Resources.Tabelle_Analyseergebnis_Xaml;
		}

	  #region Generated Code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
