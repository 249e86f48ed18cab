/*
 * Edits BriveVik.Drawing.Font property values in a modal FontEditFormWithButtons dialog. EditValue
 * loads the current font into the form and shows the dialog again after each ArgumentException. On
 * OK it either returns a single rebuilt font or, when the property grid holds several objects,
 * writes to each object itself and returns null. For such a selection, InitMultiSelPropForm runs
 * before the dialog opens and marks which font parts the objects share. RewriteMultiSelProp runs
 * after OK and uses those same flags to decide which parts to overwrite on each object. The size
 * always comes from the form's FontSize rather than the GDI font's size.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common.Controls.TypeEditors.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors
{
    [ConvertAllways]
    public partial class FontEditor : UITypeEditor
    {
        public FontEditor()
        {
        }

        /// <summary>
        /// Indicate that we will be showing a drop down to edit the values.
        /// </summary>
        /// <returns>UITypeEditorEditStyle enum value</returns>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Modal matches EditValue, which blocks in ShowDialog instead of hosting a drop-down
            // control.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Seeds the form from the first selected object that has a font, then clears a validity
        /// flag for each part that differs on any later object. For example, Arial 10 Bold and
        /// Arial 12 Bold clear only FontSizeValid.
        /// </summary>
        private void InitMultiSelPropForm(object[] selectedObjects, string propertyName, FontEditForm form)
        {
            BriveVik.Drawing.Font font = null;

            // All flags start valid and only a mismatch clears one, so a selection with no fonts
            // leaves every flag true and the form's font untouched.
            form.FontStyleValid = true;
            form.FontNameValid = true;
            form.FontSizeValid = true;

            foreach (object obj2 in selectedObjects)
            {
                PropertyDescriptor descriptor2 = System.ComponentModel.PropertyExtensions.GetPropertyDescriptor(obj2, propertyName);
                BriveVik.Drawing.Font gpstyle = ((descriptor2 != null) ? descriptor2.GetValue(obj2) : null) as BriveVik.Drawing.Font;
                if (gpstyle != null)
                {
                    if (font == null)
                    {
                        font = gpstyle;
                        form.Font = font.ToGDI(false);
                        form.FontSize = form.Font.Size;
                    }
                    else
                    {
                        if (gpstyle.FontFamily.Name != font.FontFamily.Name)
                            form.FontNameValid = false;
                        if (gpstyle.Size != font.Size)
                            form.FontSizeValid = false;
                        if (gpstyle.Style != font.Style)
                            form.FontStyleValid = false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the dialog's choice to each selected object: only the parts (name, size, style)
        /// the dialog reports as valid replace those of the object's own font.
        /// </summary>
        private void RewriteMultiSelProp(object[] selectedObjects, string propertyName, FontEditForm form)
        {
            System.Drawing.Font chosen = form.Font;
            foreach (object obj2 in selectedObjects)
            {
                PropertyDescriptor descriptor2 = System.ComponentModel.PropertyExtensions.GetPropertyDescriptor(obj2, propertyName);
                // Objects lacking the property, or whose property is read-only, are skipped and
                // keep their value.
                if (descriptor2 == null || descriptor2.IsReadOnly)
                    continue;
                BriveVik.Drawing.Font old = descriptor2.GetValue(obj2) as BriveVik.Drawing.Font;
                BriveVik.Drawing.Font chosenF = chosen.FromGDI();
                // An object without a font gets the dialog's font whole, whatever the validity
                // flags say.
                if (old == null)
                {
                    descriptor2.SetValue(obj2, new BriveVik.Drawing.Font(chosenF.FontFamily, form.FontSize, chosenF.Style, chosenF.Unit));
                    continue;
                }
                // A part the form still flags invalid keeps each object's own value. With size
                // invalid, objects at 10 and 12 stay at 10 and 12 while family and style follow
                // the dialog. The unit is always the object's own.
                var family = form.FontNameValid ? chosenF.FontFamily : old.FontFamily;
                var size = form.FontSizeValid ? form.FontSize : old.Size;
                var style = form.FontStyleValid ? chosenF.Style : old.Style;
                descriptor2.SetValue(obj2, new BriveVik.Drawing.Font(family, size, style, old.Unit));
            }
        }

        /// <summary>
        /// Overriding this to return false disables the size control, through EnableFontSize.
        /// </summary>
        protected virtual bool AllowEditSize { get { return true; } }
        /// <summary>
        /// Display the drop down editor.
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <param name="value">The current value of the object</param>
        /// <param name="provider">An IServiceProvider</param>
        /// <returns>An object representing the new property value</returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context,
            System.IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the editor service no dialog can be shown, and null is returned.
            if (edSvc == null)
                return null;

            // The using block disposes the form on every return path below.
            using (FontEditFormWithButtons form = new FontEditFormWithButtons())
            {
            form.AllowScriptChange = false;
            // Any non-Font value, null included, marks the size invalid.
            if (value is BriveVik.Drawing.Font)
            {
                form.FontSize = ((BriveVik.Drawing.Font)value).Size;
                form.Font = ((BriveVik.Drawing.Font)value).ToGDI(false);
            }
            else
                form.FontSizeValid = false;
            form.EnableFontSize = AllowEditSize;

            // Validity flags are recomputed from all selected objects only when the value is null
            // and Instance is an array.
            if (value == null && context != null && context.Instance is object[])
            {
                InitMultiSelPropForm(context.Instance as object[], context.PropertyDescriptor.Name, form);
            }


            IWin32Window owner = edSvc as IWin32Window;
            DialogResult dr = DialogResult.Cancel;
            var exception = false;

            // Each ArgumentException from ShowDialog is shown as an error and the dialog reopens;
            // the loop ends only after a ShowDialog call that does not throw.
            do
            {
                try
                {
                    exception = false;
                    dr = form.ShowDialog(owner);
                }
                catch (ArgumentException ae)
                {
                    exception = true;
                    dr = DialogResult.Cancel;
                    Common.Logging.TraceHelper.DisplayHarmlessError(owner.ToIWindow(), ae, BriveVik.Common.Resources.TextFehler);
                }
            } while (exception);

            // Any result other than OK returns the original value unchanged.
            if (dr != DialogResult.OK)
                return value;

            // Unlike the setup step, this branch does not require a null value. Every array
            // instance is rewritten directly, and the null return leaves the grid's own assignment
            // out.
            if (context != null && context.Instance is object[])
            {
                RewriteMultiSelProp(context.Instance as object[], context.PropertyDescriptor.Name, form);
                return null;
            }
            // The font is rebuilt so its size is form.FontSize; e.g. FontSize 10.5 yields a 10.5
            // font with the dialog's family, style and unit.
            BriveVik.Drawing.Font newF = form.Font.FromGDI();
            newF = new BriveVik.Drawing.Font(newF.FontFamily, form.FontSize,
                newF.Style, newF.Unit);
            return newF;
            }
        }

        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            // No preview is painted in the grid's value cell.
            return false;
        }
    }
}
