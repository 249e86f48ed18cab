/*
 * Defines what COM clients can do with a document: reach its sheets, analyses, data sources,
 * views, reports, nodes, variables, metadata and factories. It also finds elements by name,
 * caption or caption path. Finally it saves, closes, deletes components or releases the file.
 */
using Easymap.AddIn.Analyse;
using Easymap.AddIn.DocumentFunctions;
using Easymap.AddIn.Reports;

namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IDocument 
	{
		AnalysisCollection Analysis{get;}
		bool Close();
		Sheet CurrentSheet{get;set;}
		Export.Export Export{get;}
		string Filename{get;set;}
		Common.LTComponent FindByCaption(string caption);
		Common.LTComponent FindByName(string name);
		bool Modified{get;set;}
		void ReleaseFile();
		/// <summary>
		/// Save takes a saveAs flag and, like Close, returns a bool for the caller to check.
		/// </summary>
		bool Save(bool saveAs);
		SheetCollection Sheets{get;}
		bool Show{get;set;}
		string Title{get;set;}
		Data.DataSourceCollection DataSources{get;}
		/// <summary>
		/// Delete takes the ILTComponent COM interface rather than a concrete class.
		/// </summary>
		void Delete(Easymap.AddIn.COM.ILTComponent component); 
		Factories Factories{get;}
		Common.PropertyBag GetProperties(string key);
		Data.ViewCollection Views{get;}
		Easymap.AddIn.Common.LTComponent FindElementByCaptionPath(string path);
		Easymap.AddIn.DocumentMetadata DocumentMetadata{get;}
		Easymap.AddIn.DocumentFunctions.DocumentFunctions DocumentFunctions{get;}
		NodeCollection Nodes{get;}
		DocumentVariablesCollection DocumentVariables{get;}
		ReportCollection Reports{get;}
	}
}
