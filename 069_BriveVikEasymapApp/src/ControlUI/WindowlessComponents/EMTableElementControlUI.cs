/*
 * Connects an EMTableElement to the document's data binding, filter editing and header scripting.
 * Bind unhooks the previous element and hooks the new one: it hands over the document's data
 * sources, listens for changes and filter requests, adds the ignore-filter command and attaches
 * header scripting. A change of OriginalDataSource validates the new source and then retargets the
 * existing data-source binding or creates one. A filter request opens an expression dialog that
 * loops until an accepted expression or a cancel.
 */
using System;
using BriveVik.Easymap.Controls;
using System.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App;
using BriveVik.Common.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.DataBinding.GenericBinding;
using BriveVik.Data.Common.UI;
using BriveVik.Data.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common.Scripting;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents.Special.Predefined.Table;
using BriveVik.Easymap.App.ControlUI.SpecialCommands.TableElementCommands;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.App.Scripting.WindowlessComponents.Special;
using System.Linq;


namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	[BriveVik.Easymap.App.Doc.Attributes.BoundProperty("ControlName", BriveVik.Easymap.App.Doc.Attributes.BindingType.forceDeletion)]
    public class EMTableElementControlUI : WindowlessComponentControlUI
    {
        /// <summary>
        /// The table element currently bound, or null when the bound component is not an
        /// EMTableElement; every handler below reads it.
        /// </summary>
        private EMTableElement m_TableElement;

		/// <summary>
		/// Unhooks the previous element before base.Bind and hooks the new one after it, so a
		/// rebound control keeps no handlers or data-source enumerator on the old element.
		/// </summary>
		public override void Bind(ILTComponent o)
		{	
			if(m_TableElement != null)
			{
				m_TableElement.AvailableDataSourcesEnumerator = null;
				m_TableElement.Changed -= new LTComponentChangedEventHandler(TableElement_Changed);
                m_TableElement.EditFilterRequested -= m_TableElement_EditFilterRequested;
			}
			base.Bind (o);
			m_TableElement = o as EMTableElement;
			if(m_TableElement != null)
			{
				m_TableElement.AvailableDataSourcesEnumerator = Document.DataSources;
				m_TableElement.Changed += new LTComponentChangedEventHandler(TableElement_Changed);
                m_TableElement.EditFilterRequested += new EventHandler(m_TableElement_EditFilterRequested);
                m_TableElement.Commands.Add(new CommandIgnoreFilter(Document, m_TableElement));
                AttachHeaderScripting();
			}
		}

		/// <summary>
		/// Does the unhook half of Bind for the current element and clears the field.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(m_TableElement != null)
				{
					m_TableElement.AvailableDataSourcesEnumerator = null;
					m_TableElement.Changed -= new LTComponentChangedEventHandler(TableElement_Changed);
                    m_TableElement.EditFilterRequested -= m_TableElement_EditFilterRequested;
				}
				m_TableElement = null;
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Returns the binding that feeds the table's data source: a force-to binding targeting
		/// OriginalDataSource or a TableElementDataSourceBinding. Each match replaces the previous
		/// one, which is flagged Deleted, so with matches A then B, A ends Deleted and B is
		/// returned. The result is null when nothing matches, and reading the property can change
		/// document state.
		/// </summary>
		protected IDataBinding DataSourceBinding
		{
			get
			{
				IDataBinding[] bindings = Document.DataBindingManager.FindTo(m_TableElement.Name);
				IDataBinding result = null;
				foreach(IDataBinding b in bindings)
				{
					if(b is NodeGenericForceToBinding)
					{
						NodeGenericForceToBinding fb = (NodeGenericForceToBinding)b;
						if(fb.BindToPropertyName == "OriginalDataSource")
						{
							if(result != null)
								// doppelte Bindung?! 
								result.Deleted = true;
							result = fb;
						}
					}
					if(b is TableElementDataSourceBinding)
					{
						if(result != null)
							// doppelte Bindung?! 
							result.Deleted = true;
						result = b;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Yields null instead of a binding when there is no element or no source, so callers must
		/// check.
		/// </summary>
		protected IDataBinding CreateDataSourceBinding(ILTComponent newDataSource)
		{
			if(
				m_TableElement==null ||
				newDataSource == null
				)
				return null;
			return new TableElementDataSourceBinding(Document, m_TableElement, newDataSource);
		}

		/// <summary>
		/// Set only while OnDataSourcePropertyChanged runs, so a nested call during that time
		/// returns at once; the finally block clears it even when validation or binding throws.
		/// </summary>
		private bool m_bInDataSourceChanged=false;
		private void OnDataSourcePropertyChanged()
		{
			if(m_bInDataSourceChanged) return;
			if(Document == null) 
				return;
			m_bInDataSourceChanged=true;
			try
			{
				// A null source skips validation and leaves any existing binding pointing at its
				// old source.
				ILTComponent newDataSource = m_TableElement.OriginalDataSource as ILTComponent;

                if (newDataSource != null)
                {
                    EMDataSourceValidation.ValidateTable(newDataSource, Document);
                }
				
				IDataBinding binding = DataSourceBinding;
				if(binding != null)
				{
					// A binding that already names the new source is left alone; otherwise it is
					// retargeted by name.
					if(newDataSource != null && 
                        binding.BindFrom == newDataSource.Name)
						return;
					else
					{
						// update binding
						if(newDataSource != null)
							binding.BindFrom = newDataSource.Name;
					}
				}
				else
				{
					// With no binding yet, a new one is registered with the manager and bound at
					// once; a null source gives no binding and nothing is added.
					binding = CreateDataSourceBinding(newDataSource);
					if(binding != null)
					{
						Document.DataBindingManager.DataBindings.Add(binding);
						binding.Bind();
					}
				}
			}
			finally
			{
				m_bInDataSourceChanged=false;
			}

		}

		private void TableElement_Changed(object sender, LTComponentChangedEventArgs e)
		{
			// Only OriginalDataSource changes are handled; all other property changes are ignored.
			if(e.GetChangedProperty() == "OriginalDataSource")
				OnDataSourcePropertyChanged();
		}


        /// <summary>
        /// Returns silently unless both sources resolve: the original one supplies the preview and
        /// column list, the effective one the filter row used as scripting context.
        /// </summary>
        private void m_TableElement_EditFilterRequested(object sender, EventArgs e)
        {
            IDataSource ds;
            IDataSource dsPreview;
            dsPreview = m_TableElement.OriginalDataSource.ToDataSource();
            ds = m_TableElement.DataSource.ToDataSource();
            if (dsPreview == null || ds == null) return;
            IWin32Window owner = m_TableElement.Control as IWin32Window;

            SimpleDialog dlg = new SimpleDialog();
            dlg.ShowCaptionBar = true;
            dlg.FormBorderStyle = FormBorderStyle.Sizable;
            DlgEditExpressionColumn dlgExpr = new DlgEditExpressionColumn();
            dlg.AddPage(dlgExpr);
            dlg.ConstantHeader = true;
            dlg.Title = DataBinding_Resources.EditFilterCaption;
            dlg.Caption = DataBinding_Resources.EditFilterCaption;
            dlg.Description = DataBinding_Resources.EditFilterDescription;
            // Adds one font line to the title panel's minimum height; with height 40 and font
            // height 13 the minimum becomes 53.
            dlg.PanelTitle.MinimumSize = new System.Drawing.Size(dlg.PanelTitle.MinimumSize.Width, dlg.PanelTitle.Height + dlg.PanelTitle.Font.Height);
            dlgExpr.UseReplaceColumnNames = false;
            dlgExpr.Expression = m_TableElement.FilterExpression;
            dlgExpr.ColumnCaption = null;
            dlgExpr.CaptionToolStripVisible = false;
            dlgExpr.AggregationFunctionsVisible = false;
            dlgExpr.PreviewDataSource = dsPreview;
            // Infrastructure columns are left out of the columns offered in the editor.
            dlgExpr.AvailableColumns = dsPreview.Columns.Where(col => !col.IsInfrastructureColumn).Select(col=>col.PropertyDescriptor);

            // Kept so that closing the dialog without OK writes the earlier expression back.
            string oldExpression = m_TableElement.FilterExpression;
            dlgExpr.ScriptingContext = ds.CreateFilterRow() as IScriptingContext;
            try
            {
                // After each OK the expression is assigned; if the element throws, the error is
                // shown as harmless and the dialog opens again. The first accepted expression ends
                // the method.
                while (dlg.ShowDialog(owner) == DialogResult.OK)
                {
                    try
                    {
                        m_TableElement.FilterExpression = dlgExpr.Expression;
                        return;
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.DisplayHarmlessError(owner.ToIWindow(), ex, "Fehler im Filterausdruck");
                    }
                }
                // Reached only when the dialog closes without OK.
                try
                {
                    m_TableElement.FilterExpression = oldExpression;
                }
                catch (Exception ex)
                {
                    TraceHelper.DisplayError(owner.ToIWindow(), ex, true);
                }
            }
            finally
            {
                // Disposes the filter-row scripting context, the page and the dialog on every exit
                // path, including the early return after an accepted expression.
                if (dlgExpr.ScriptingContext is IDisposable)
                    ((IDisposable)dlgExpr.ScriptingContext).Dispose();
                dlgExpr.Dispose();
                dlg.Dispose();
            }
        }
        
        

        /// <summary>
        /// Passes a factory that builds a TableElementScriptingContext for this document and
        /// element, not a ready instance.
        /// </summary>
        private void AttachHeaderScripting()
        {
            HeaderedGridScriptingContext.AttachHeaderScripting(m_TableElement, Document,
                () => new TableElementScriptingContext(Document, m_TableElement));
        }

    }
}
