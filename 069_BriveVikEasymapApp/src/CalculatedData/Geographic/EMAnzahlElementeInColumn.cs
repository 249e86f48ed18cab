/*
 * Extends AnzahlElementeInColumn so the application can open a dedicated editor for it and so a
 * property grid can choose its analysis layer. AnalyseLayer keeps no state of its own. Reading it
 * returns the layer of the inherited Analyse value, and writing it stores the chosen layer's
 * Analysis. The two therefore stay consistent.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Easymap.App.CalculatedData.Geographic.Editors;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;

namespace BriveVik.Easymap.App.CalculatedData.Geographic
{
	[DefaultResourceClass(typeof(Easymap.App.CalculatedData.Geographic.CalculatedData_Geographic_Resources))]
	[LTHelp("AnzahlElementInSpalte")]
	public class EMAnzahlElementeInColumn
		: AnzahlElementeInColumn, ICalculatedColumnEditor
	{
		public EMAnzahlElementeInColumn()
			: base()
		{
		}

		public EMAnzahlElementeInColumn(DataSourceBase ds) : base(ds) { }

		public bool CanGetCalculatedColumnEditor()
		{
			// This is unconditional, so callers can always ask for an editor bound to this
			// instance.
			return true;
		}

		Object ICalculatedColumnEditor.GetCalculatedColumnEditor()
		{
			return new EMAnzahlElementeInColumnEditor(this);
		}

		#region Designtime

		[TypeConverter(typeof(WindowlessTypedComponentConverter<GeographicLayer>))]
		[WindowlessComponentEnumerator("AnalysisLayers")]
		[CategoryRes("Bezug")]
		[LTPropertyRes("Analyse", Order = 5)]
		[Editor(typeof(WindowlessComponentTypeEditor), typeof(UITypeEditor))]
		public IAnalysisLayer AnalyseLayer
		{
			get
			{
				if (Analyse != null)
				{
					return (IAnalysisLayer)Analyse.AnalyseLayer;
				}
				return null;
			}
			set
			{
				// Clearing Analyse makes the getter return null as well.
				if (value == null)
				{
					Analyse = null;
				}
				else
				{
					Analyse = value.Analysis;
				}
			}
		}

		/// <summary>
		/// The WindowlessComponentEnumerator attribute on AnalyseLayer names this property by
		/// string, so renaming one without the other breaks the link.
		/// </summary>
		public System.Collections.Generic.IEnumerable<IAnalysisLayer> AnalysisLayers { get; set; }

		#endregion
	}
}
