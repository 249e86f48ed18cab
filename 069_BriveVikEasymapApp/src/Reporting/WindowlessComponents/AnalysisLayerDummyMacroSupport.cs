/*
 * Supplies macro values for symbols of an analysis layer, using three German macro names: symbol
 * number, name and label. ExpandTags turns each requested tag into one value pair through
 * InternalExpandTag, which chooses a lookup by the tag's column name and returns an error result
 * when the lookup or the name fails. The nested MacroTranslation maps the same three names to
 * English by index, and a single static instance serves all instances.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Geometry;

using BriveVik.Easymap.Controls.WindowlessComponents;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

using BriveVik.Easymap.App.Properties;

namespace BriveVik.Easymap.App.Reporting.WindowlessComponents
{
	class AnalysisLayerDummyMacroSupport : BriveVik.Maps.Providers.IAreaBasedMacroSupport
	{
		public AnalysisLayerDummyMacroSupport( BriveVik.Maps.Analysis.Layers.IAnalysisLayer analysisLayer )
		{
			this.m_analysisLayer= analysisLayer;
		}

		#region IAreaBasedMacroSupport Members

		public IEnumerable<string> PredefinedMacros
		{
			get
			{
				// The order is number, name, label, which matches the order of the translation
				// tables.
				return new string[] { MacroNummer, MacroSymbolbezeichnung, MacroSymbolbeschriftung };
			}
		}

		public string DefaultMacro
		{
			get
			{
				return MacroSymbolbezeichnung;
			}
		}

		/// <summary>
		/// Any other macro type gives null.
		/// </summary>
		public string GetPredefinedMacro( BriveVik.Maps.Providers.PredefinedMacroTypes pm )
		{
			switch( pm )
			{
				case BriveVik.Maps.Providers.PredefinedMacroTypes.Number:
				 return MacroNummer;

				case BriveVik.Maps.Providers.PredefinedMacroTypes.Caption:
				 return MacroSymbolbeschriftung;
				
				case BriveVik.Maps.Providers.PredefinedMacroTypes.Name:
				 return MacroSymbolbezeichnung;
			}
			
			return null;
		}

		/// <summary>
		/// The sequence is built lazily, so each tag is expanded only when enumerated; exactly one
		/// pair comes out per tag, in input order.
		/// </summary>
		public IEnumerable<BriveVik.Data.Matching.Tags.TagValuePair> ExpandTags( object key, IEnumerable<BriveVik.Data.Matching.Tags.Tag> tags )
		{
			foreach( BriveVik.Data.Matching.Tags.Tag tag in tags )
				yield return InternalExpandTag( key, tag );
		}

		#endregion

		#region private members
		/// <summary>
		/// These names are compared with Tag.ColumnName by case-sensitive string equality, and they
		/// also fill the German translation table.
		/// </summary>
		private static string MacroNummer= "Symbolnummer";
		private static string MacroSymbolbezeichnung= "Symbolbezeichnung";
		private static string MacroSymbolbeschriftung= "Symbolbeschriftung";

		private BriveVik.Maps.Analysis.Layers.IAnalysisLayer m_analysisLayer;


		/// <summary>
		/// Returns the caption of the virtual child that the layer gives for key. It returns false
		/// when the layer does not provide virtual children or the child is not a
		/// WindowlessComponent.
		/// </summary>
		private bool GetSymbolbezeichnung( object key, out string value )
		{
			value= null;

			BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer vcLayer= m_analysisLayer as BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer;

			if( vcLayer != null )
			{
				WindowlessComponent wc= vcLayer.GetVChild( key ) as WindowlessComponent;

				if( wc != null )
				{
					value= wc.Caption;

					return true;
				}
			}
			
			return false;
		}
   
		/// <summary>
		/// Needs an indexed analysis and an index of 0 or more. The label then comes from a
		/// map-based or a record-based analysis. If the analysis is neither, the result is still
		/// true, with a null value.
		/// </summary>
		private bool GetSymbolbeschriftung( object key, out string value )
		{
			BriveVik.Maps.Analysis.Layers.IIndexedOutputObjectsAnalysis masterAnalysis= m_analysisLayer.Analysis as BriveVik.Maps.Analysis.Layers.IIndexedOutputObjectsAnalysis;
			
			value= null;

			if( masterAnalysis == null )
				return false;

			int oi= masterAnalysis.ObjectIndex( key );
			
			if( oi < 0 )
				return false;
			
			BriveVik.Maps.Analysis.Mapbased.MapBasedAnalysis mMasterAnalysis= m_analysisLayer.Analysis as BriveVik.Maps.Analysis.Mapbased.MapBasedAnalysis;
			BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis rMasterAnalysis= m_analysisLayer.Analysis as BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis;

			if( mMasterAnalysis != null )
				value= mMasterAnalysis.GetObjectLabel( oi );
			else
				if( rMasterAnalysis != null )
					value= rMasterAnalysis.GetObjectLabel( oi );

			return true;
		}

		private bool GetSymbolNummer( object key, out string value )
		{
			BriveVik.Maps.Analysis.Layers.IIndexedOutputObjectsAnalysis masterAnalysis= m_analysisLayer.Analysis as BriveVik.Maps.Analysis.Layers.IIndexedOutputObjectsAnalysis;

			value= null;

			if( masterAnalysis == null )
				return false;

			int oi= masterAnalysis.ObjectIndex( key );
			
			if( oi < 0 )
				return false;
			
			// Numbers are one-based for display, so object index 0 is shown as "1".
			value= ( oi + 1 ).ToString();

			return true;
		}

		/// <summary>
		/// An unknown column name, or a lookup that returns false, gives an error result instead of
		/// a value.
		/// </summary>
		private BriveVik.Data.Matching.Tags.TagValuePair InternalExpandTag( object key, BriveVik.Data.Matching.Tags.Tag tag )
		{
			string value= null;

			if( tag.ColumnName == MacroSymbolbezeichnung )
			{
				if( GetSymbolbezeichnung( key, out value ) )
					return new BriveVik.Data.Matching.Tags.TagValuePair( tag, value );

				return BriveVik.Data.Matching.Tags.TagValuePair.CreateErrorResult( tag );
			}
			else
				if( tag.ColumnName == MacroSymbolbeschriftung )
				{
					if( GetSymbolbeschriftung( key, out value ) )
						return new BriveVik.Data.Matching.Tags.TagValuePair( tag, value );

					return BriveVik.Data.Matching.Tags.TagValuePair.CreateErrorResult( tag );
				}
				else
					if( tag.ColumnName == MacroNummer )
					{
						if( GetSymbolNummer( key, out value ) )
							return new BriveVik.Data.Matching.Tags.TagValuePair( tag, value );

						return BriveVik.Data.Matching.Tags.TagValuePair.CreateErrorResult( tag );
					}

			return BriveVik.Data.Matching.Tags.TagValuePair.CreateErrorResult( tag );
		}
		#endregion

		static MacroTranslation s_macroTranslation= new MacroTranslation();

		public BriveVik.Data.Matching.IMacroTranslation GetMacroTranslation()
		{
			return s_macroTranslation;
		}

		/// <summary>
		/// Declares German as the language of the macro names. Index n pairs predefMakros[n] with
		/// predefMakrosEN[n], so both arrays must keep the same length and order. For example, n =
		/// 1 pairs Symbolbezeichnung with SymbolCaption.
		/// </summary>
		class MacroTranslation : BriveVik.Data.Matching.DefaultMacroTranslation
		{
			protected override string GetMacroTwoLetterISOLanguageName()
			{
				return "de";
			}

			protected override int TranslatableMacroCount
			{
				get
				{
					return predefMakros.Length;
				}
			}

			protected override string GetMacro( int n )
			{
				return predefMakros[ n ];
			}

			protected override string GetTranslation( int n, System.Globalization.CultureInfo ci )
			{
				// Every culture other than German receives the English name.
				if( ci.TwoLetterISOLanguageName == "de" )
					return GetMacro( n );
				
				return predefMakrosEN[ n ];
			}
			
			private static string[] predefMakros= new string[]
			{
				MacroNummer,
				MacroSymbolbezeichnung,
				MacroSymbolbeschriftung
			};
			
			private static string[] predefMakrosEN= new string[]
			{
				"SymbolID",
				"SymbolCaption",
				"SymbolLabel"
			};
			
		}
	}
}
