/*
 * A drop-down type editor for a symbol form number. EditValue opens a SymbolFormList, preselects
 * the current form, closes on the first selection change and returns the selected form as a
 * ushort. The list holds forms 1 up to one below GetMaxSymbolID and maps each list index to a form
 * number by adding one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.BrinoVik;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.UI.TypeEditors
{
    /// <summary>
    /// editor
    /// </summary>
	[BriveVik.Common.TypeEditors.BaseTypeEditor( typeof(SymbolFormEditor))]
	public class SymbolFormEditorWinforms : SymbolFormEditor
	{
        /// <summary>
        /// Shared between EditValue and the selection handler, which closes the drop-down through
        /// it.
        /// </summary>
        private IWindowsFormsEditorService edSvc = null;

        public SymbolFormEditorWinforms()
        {
        }

        /// <summary>
        /// Gets the LTTypeEditorEditStyle to the specific context.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>LTTypeEditorEditStyle.DropDown</returns>
        public override LTTypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// run the editor for this type
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
            if (edSvc == null)
            {
                return null;
            }

            SymbolFormList lcc = new SymbolFormList();

            var f = ((ITypeDescriptorContext)context).Font();
            if (f != null)
            {
                // The item height follows the context's font: a size of 12 gives 18, with the cast
                // dropping any fraction.
                lcc.ItemHeight = (int)(f.Size * 1.5f);
            }

            // The value must be a boxed ushort; it is preselected before the handler is attached,
            // so this does not close the drop-down.
            if (value != null) lcc.SelectedForm = (ushort)value;

            lcc.SelectedIndexChanged += new EventHandler(this.lcc_SelectedIndexChanged);

            // Blocks until the drop-down closes, after which the selected form is read.
            edSvc.DropDownControl(lcc);

            ushort result = lcc.SelectedForm;
            // The handler is detached before disposal so the disposed list keeps no reference to
            // this editor.
            lcc.SelectedIndexChanged -= new EventHandler(this.lcc_SelectedIndexChanged);
            lcc.Dispose();
            return result;
        }

        private void lcc_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (edSvc != null)
            {
                edSvc.CloseDropDown();
            }
            return;
        }
    }


    internal class SymbolFormList : DropDownListBase
    {
        public SymbolFormList()
        {
            InitializeComponent();

            Items.Clear();
            // fill list of items
            for (ushort i = 1; i < MGeoHardcodedSymbol.GetMaxSymbolID(); ++i)
            {
                // The loop bound is exclusive: if the maximum is 10, forms 1 to 9 fill indexes 0
                // to 8.
                Items.Add(i);
            }

            SelectedIndex = 0;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PatternCombo
            // 
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DoppellinieList_DrawItem);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Index n holds form n + 1, as the list is filled from form 1. IndexToValue and
        /// ValueToIndex must change together.
        /// </summary>
        private ushort IndexToValue(int n)
        {
            return (ushort)(n + 1);
        }

        private int ValueToIndex(ushort n)
        {
            return n - 1;
        }

        public ushort SelectedForm
        {
            get
            {
                // With no selection, SelectedIndex -1 maps to form 0.
                return IndexToValue(SelectedIndex);
            }
            set
            {
                // A form number beyond the item count throws ArgumentOutOfRangeException.
                SelectedIndex = ValueToIndex(value);
            }
        }

        private void DoppellinieList_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The row index is converted to its form number, so row 0 draws form 1; the item's
            // colours are passed so that selection highlighting carries into the symbol.
            var index = IndexToValue(e.Index);
            SymbolFormEditor.Instance.PaintValue(e.Graphics.FromGDI(), e.Bounds.FromGDI(), (ushort)index, e.ForeColor.FromGDI(), e.BackColor.FromGDI());
        }
    }
}
