using System;
using System.Reflection;

using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Maps.Analysis.Layers.IterationControllers
{
	/// <summary>
	/// Funktionalität um `Symbol`-Instanzen eines `SymbolAnalysisLayer` zu iterieren.
	/// </summary>
	public class SymbolAnalysisLayerIterationController : VirtualChildLayerController
	{
		/*#########################
		#########################*/
		#region "member vars"
		/*#########################
		#########################*/
		SymbolAnalysisLayer m_sal;
		//
		#endregion
		//
		/*#########################
		#########################*/
		#region "properties"
		/*#########################
		#########################*/

		/// <summary>
		/// Gibt eine Instanz der zu iterierenden Analyseebene an.
		/// </summary>
		public SymbolAnalysisLayer AnalysisLayer
		{
			get { return m_sal; }
			set
			{
				m_sal = value;
			}
		}

		/// <summary>
		/// Gibt die zu iterierende Ebene zurück.
		/// </summary>
		public override BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer Layer
		{
			get
			{
				return m_sal;
			}
		}
		//
		/*#########################
		#########################*/

		/// <summary>
		/// Bezeichnung der Symbolelementen.
		/// </summary>
		public override string EntitySingularName
		{
			get { return "Symbol"; }
		}
		
	protected override string ChildsKeyMember
	{
		get 
		{ 
			string m = "Key";
			if(typeof(VirtualSymbol).GetProperty(m)==null)
			{
				throw new Exception("Property 'Key' existiert nicht.");
			}
			return m; 
		}
	}
		
	protected override string ChildsNameMember
	{
		get 
		{
			string m = "Caption";
			if(typeof(VirtualSymbol).GetProperty(m)==null)
			{
				throw new Exception("Property 'Caption' existiert nicht.");
			}
			return m; 
		}
	}
	
	/*#########################
	#########################*/

		#endregion
		//
	}
}
