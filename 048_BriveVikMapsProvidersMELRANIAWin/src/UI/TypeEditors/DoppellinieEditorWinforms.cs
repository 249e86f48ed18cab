/*
 * A drop-down type editor that lets the user pick double-line style 0, 1 or 2 from an owner-drawn
 * list box, with each entry painted by the shared DoppellinieEditor instance.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Drawing.Design;
using System.Windows.Forms.Design;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.UI.TypeEditors
{
    /// <summary>
    /// editor for the double line style
    /// </summary>
    [BriveVik.Common.TypeEditors.BaseTypeEditor( typeof(DoppellinieEditor) )]
    public class DoppellinieEditorWinforms : DoppellinieEditor
    {
        /// <summary>
        /// Kept in a field so that the selection handler can close the drop-down opened by
        /// EditValue.
        /// </summary>
        private IWindowsFormsEditorService edSvc = null;

        public DoppellinieEditorWinforms()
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
                // Without the editor service no drop-down can be shown, so the edit yields null.
                return null;
            }

            DoppellinieList lcc = new DoppellinieList();

            // The value must be a boxed byte; it is set before the handler is attached, so this
            // preselection does not close the drop-down.
            if(value!=null)    lcc.SelectedIndex = (byte)value;

            lcc.SelectedIndexChanged += new EventHandler(this.lcc_SelectedIndexChanged);

            // Blocks until the drop-down closes; the first selection change closes it, so a single
            // click commits the choice.
            edSvc.DropDownControl(lcc);

            byte result = (byte)lcc.SelectedIndex;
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


    internal class DoppellinieList : ListBox
    {
        public DoppellinieList()
        {
            InitializeComponent();

            Items.Add(0);
            Items.Add(1);
            Items.Add(2);

            this.SelectedIndex = 0;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PatternCombo
            // 
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DoppellinieList_DrawItem);
            this.ResumeLayout(false);
        }

        private void DoppellinieList_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The item index is the style number itself, because the items are added as 0, 1 and 2
            // in that order.
            DoppellinieEditor.Instance.PaintValue((byte)e.Index, e.Graphics.FromGDI(), e.Bounds.FromGDI());
        }
    }
}
