/*
 * Edits a BriveVik.Drawing.Font in a modal FontEditForm, converting to and from GDI fonts at the
 * form boundary. For a multi-selection, a helper supplies combined settings whose validity flags
 * drive the form, and the edited settings are applied through the helper instead of returned. The
 * incoming font unit is kept across the edit, since only family, size and style are taken from the
 * form.
 */
using BriveVik.Common.Controls.TypeEditors.Forms;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics.TypeEditors.Helpers;

namespace BriveVik.Common.Controls.TypeEditors
{
	using TraceHelper = BriveVik.Common.Logging.TraceHelper;

	/// <summary>
	/// FontEditor winforms
	/// </summary>
	[ConvertAlways]
	[BaseTypeEditor(typeof(BriveVik.Common.TypeEditors.FontEditor))]
	public class FontEditorWinforms : BriveVik.Common.TypeEditors.FontEditor
	{
		/// <summary>
		/// constructor
		/// </summary>
		public FontEditorWinforms()
			: base()
		{
		}

		/// <summary>
		/// gets the edit style
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.Modal;
		}
		/// <summary>
		/// Loads combined multi-selection settings into the form; null settings leave the form
		/// unchanged.
		/// </summary>
		private static void InitForm(FontEditForm form, MultiEditFontSettings fontSettings)
		{
			if (fontSettings != null)
			{
				form.Font = fontSettings.Font.ToGDI();
				form.FontSize = fontSettings.Font.Size;
				// These flags mark which parts of the font share one value across the selection.
				form.FontNameValid = fontSettings.FontNameValid;
				form.FontSizeValid = fontSettings.FontSizeValid;
				form.FontStyleValid = fontSettings.FontStyleValid;
			}
		}

		/// <summary>
		/// Reads the form back into settings, rebuilding the font from the size field and the
		/// preserved unit.
		/// </summary>
		private static MultiEditFontSettings GetFontSettings(FontEditForm form, GraphicsUnit preserveUnit)
		{
			BriveVik.Drawing.Font font = form.Font.FromGDI();
			font = new BriveVik.Drawing.Font(font.FontFamily, form.FontSize, font.Style, preserveUnit);

			MultiEditFontSettings fontSettings = new MultiEditFontSettings()
			{
				FontNameValid = form.FontNameValid,
				FontSizeValid = form.FontSizeValid,
				FontStyleValid = form.FontStyleValid,
				Font = font
			};
			return fontSettings;
		}
		/// <summary>
		/// edits a value
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
			{
				return null;
			}

			FontEditForm form = new FontEditForm();
			if (AvailableFontSizes != null)
			{
				form.AvailableFontSizes = AvailableFontSizes;
			}
			form.ShowFontPreview = ShowFontPreview;
			form.AllowScriptChange = false; // Da nicht alles in Script ist, macht dieses Verhalten wenig Sinn 

			// World is the unit used when no font is passed in.
			GraphicsUnit preserveUnit = GraphicsUnit.World;
			BriveVik.Drawing.Font font = value as BriveVik.Drawing.Font;
			if (font != null)
			{
				form.FontSize = font.Size;
				form.Font = font.ToGDI();
				preserveUnit = font.Unit;
			}
			else
			{
				// With no incoming font, the size field is marked as not holding a valid value.
				form.FontSizeValid = false;
			}
			form.EnableFontSize = this.AllowEditSize;

			// A set factory that returns a helper takes precedence; otherwise the default helper
			// for the context is used.
			FontEditorMultiselectionHelper multiselectionHelper = (FontEditorMultiselectionHelperFactory?.Invoke(context) ?? DefaultCreateFontEditorMultiselectionHelper(context));
			if (multiselectionHelper.IsMultiSelection)
			{
				TraceHelper.Assert(value == null, "Bei Mehrfachauswahl sollte der übergebene Wert null sein.", false);
				InitForm(form, multiselectionHelper.GetFontSettings());
			}

			// When the editor service is not a window, an IWin32Window service is tried as the
			// dialog owner.
			IWin32Window parent = edSvc as IWin32Window;
			if (parent == null)
				parent = provider.GetService<IWin32Window>();
			DialogResult result = DialogResult.Cancel;

			bool handled = false;
			// An ArgumentException from ShowDialog is shown and reported, then the dialog opens
			// again; the loop ends only when the dialog closes normally.
			do
			{
				try
				{
					handled = false;
					result = form.ShowDialog(parent);
				}
				catch (ArgumentException ex)
				{
					handled = true;
					result = DialogResult.Cancel;
					TraceHelper.DisplayHarmlessError(parent.ToIWindow(), new System.Exception(ex.Message, ex), Resources.TextFehler);
					TraceHelper.TraceAndReportError("FontDialog", ex, true, true);
				}
			} while (handled);

			// Any result other than OK returns the value unchanged.
			if (result != DialogResult.OK)
				return value;

			if (multiselectionHelper.IsMultiSelection)
			{
				multiselectionHelper.ApplyFontSettings(GetFontSettings(form, preserveUnit));
				// The helper has already written the settings to the selection, so null is
				// returned.
				return null;
			}
			else
			{
				font = form.Font.FromGDI();
				// The size comes from the form's size field and the unit from the incoming font;
				// for example, a 12-point font comes back in points whatever unit the GDI form
				// font uses.
				font = new BriveVik.Drawing.Font(font.FontFamily, form.FontSize, font.Style, preserveUnit);

				return font;
			}
		}


	}
}
