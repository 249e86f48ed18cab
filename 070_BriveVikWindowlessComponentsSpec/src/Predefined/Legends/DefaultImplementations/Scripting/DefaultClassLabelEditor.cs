/*
 * Property-grid editor that opens a PageLegendColumnDefinition drop-down for a class-label column
 * definition. EditValue fills it with the current value and the context's scripting provider,
 * waits in DropDownControl until the drop-down closes, then returns the edited text and disposes
 * the control. The control's CloseRequested event is routed to the stored editor service, which
 * closes the drop-down.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.UI;
using BriveVik.Data.Common.Scripting.UI;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting
{
	public class DefaultClassLabelEditor : LTTypeEditor
	{
		/// <summary>
		/// Kept in a field so the CloseRequested handler can reach the service of the current edit.
		/// </summary>
		private IWindowsFormsEditorService edSvc;

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => LTTypeEditorEditStyle.DropDown;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			// Without an editor service the value is returned unchanged.
			if (edSvc == null)
				return value;

			PageLegendColumnDefinition _pageLegCD = new PageLegendColumnDefinition
			{
				DialogCaption = Scripting_Resources.PageLegendColumnDefinition_DlgCaption, // Spaltendefinition im Seitenlegendenverhalten
				DialogDescription = Scripting_Resources.PageLegendColumnDefinition_DlgDescription, // Definieren Sie hier die Ausgabe jeder einzelnen Tabellenlegendenspalte vertikal durch '|' getrennt.

				TypeDescriptorContext = context,
			};

			// A null value starts the drop-down with an empty string.
			if (value != null) _pageLegCD.Value = value.ToString();
			else _pageLegCD.Value = String.Empty;

			_pageLegCD.CloseRequested += new EventHandler(mltf_CloseRequested);

			_pageLegCD.ScriptingContextProvider = context.GetScriptingContextProvider();

			try
			{
				edSvc.DropDownControl(_pageLegCD);

				return _pageLegCD.Value;
			}
			finally
			{
				_pageLegCD.Dispose();
			}
		}

		void mltf_CloseRequested(object sender, EventArgs e)
		{
			if (edSvc == null) return;

			edSvc.CloseDropDown();
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context) => false;
	}
}
