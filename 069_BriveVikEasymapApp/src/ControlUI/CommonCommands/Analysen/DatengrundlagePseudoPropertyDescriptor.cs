/*
 * Shows an analysis' data source as a "Table" entry in a property grid, under the data category.
 * Reading returns Analysis.DataSource and writing does nothing; TabelleConverter refuses
 * conversion from any source type, so the value cannot be typed in. Changes go through
 * TabelleEditor instead. It finds the layer's CommandShowDatengrundlage, runs it if it is visible
 * and enabled, and returns the analysis' data source afterwards. Analysis and Document must be set
 * before the grid uses the descriptor.
 */
using System;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Common.TypeConverters;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using DataSourceEditor = BriveVik.Data.Common.TypeConverters.DataSourceEditor;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen
{
	internal class DatengrundlagePseudoPropertyDescriptor : VirtualPropertyDescriptor
	{
		public DatengrundlagePseudoPropertyDescriptor()
			: base("DataSource")
		{
			m_getter = new GetValueDelegate(this.GetDataSource);
			m_setter = new SetValueDelegate(this.SetDataSource);

			m_component = null;
			m_componentType = null;
			m_bReadOnly = false;
			m_propertyType = typeof(string);
			m_category = BriveVik.Common.Resources.TextDaten;
			m_displayName = BriveVik.Common.Resources.TextTabelle;
				
			m_typeConverter = new TabelleConverter();
			m_typeEditor = new TabelleEditor();
		}

		Analysis analysis;
		public Analysis Analysis
		{
			get
			{
				return analysis;
			}
			set
			{
				// Also sets the descriptor's component, so the grid binds it to this analysis.
				analysis = value;
				this.m_component = value;
			}
		}

		EMDocument doc;
		public EMDocument Document
		{
			get
			{
				return doc;
			}
			set
			{
				doc = value;
			}
		}

		public object GetDataSource(object component)
		{
			return analysis.DataSource;
		}

		public void SetDataSource(object component, object value)
		{
			//do nothing
		}
	}

	class TabelleConverter : DataSourceConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}
	}

	class TabelleEditor : DataSourceEditor
	{
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.Merged;
		}

		/// <summary>
		/// Returns the incoming value unchanged whenever the context is not an analysis with this
		/// descriptor, or when no usable command is found.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var analysisLayer = context.Instance as Analysis;
			if (analysisLayer == null)
			{
				return value;
			}
			var dsDescriptor = context.PropertyDescriptor as DatengrundlagePseudoPropertyDescriptor;
			if (dsDescriptor == null)
			{
				return value;
			}

			// The owner window comes from the service provider, or else from the document's main
			// form.
			var iw32 = provider?.GetService(typeof(System.Windows.Forms.IWin32Window)) as System.Windows.Forms.IWin32Window;
			if (iw32 == null)
			{
				iw32 = dsDescriptor.Document.MainForm;    //kann null sein
			}

			
			CommandShowDatengrundlage shDg = dsDescriptor.Analysis?.AnalyseLayer?.Commands.Where(_cs => _cs is CommandShowDatengrundlage).Cast<CommandShowDatengrundlage>().FirstOrDefault();
			
			if (shDg == null)
			{
				return value;
			}

			// Updated first, so that Visible and Enabled reflect the current state before they are
			// tested.
			System.Windows.Forms.WinformsCommandExtensions.Update(shDg, iw32);

			if (!shDg.Visible || !shDg.Enabled)
			{
				return value;
			}

			TraceHelper.Assert(value == dsDescriptor.Analysis.DataSource);

			// The command runs through its async entry point, and the returned task is passed to
			// AssertCompleted.
			ExtensionMethodsCommon.AssertCompleted(System.Windows.Forms.WinformsCommandExtensions.ExecuteAsync(shDg, iw32));

			// Reads the data source again, since the command may have replaced it.
			return dsDescriptor.Analysis.DataSource;
		}
	}
}
