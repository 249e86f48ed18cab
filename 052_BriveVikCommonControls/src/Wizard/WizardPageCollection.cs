/*
 * Holds the wizard's pages in order and keeps the owning dialog in step with them. Each add,
 * insert or remove sets or clears the page's ParentWizard and calls the dialog's matching internal
 * method. Disposing removes each page from the dialog, detaches it, disposes it, then empties the
 * list.
 */
using System;
using System.Collections;
using System.Linq;

namespace BriveVik.Common.Controls.Wizard
{
    /// <summary>Collection to hold <see cref="WizardPage" /> objects.</summary>
    public class WizardPageCollection : CollectionBase, IDisposable
    {
        /// <summary>
        /// This is the dialog given at construction, and every change to the list is reported to
        /// it.
        /// </summary>
        private WizardDialog m_WizardDialog;

        public WizardPageCollection(WizardDialog dlg)
        {
            m_WizardDialog = dlg;
        }

        public int IndexOf(WizardPage item)
        {
            return List.IndexOf(item);
        }

        public void Insert(int index, WizardPage item)
        {
            List.Insert(index, item);
            // The page is listed and linked before the dialog is told to insert it at the same
            // index.
            item.ParentWizard = m_WizardDialog;
            m_WizardDialog.InternalInsertPage(item, index);
        }

        public void RemoveAt(int index)
        {
            // The page is read before removal so it can still be detached and reported afterwards.
            WizardPage item = this[index];
            List.RemoveAt(index);
            item.ParentWizard = null;
            m_WizardDialog.InternalRemovePage(item);
        }

        public WizardPage this[int index]
        {
            get { return (WizardPage) List[index]; }
            // The setter detaches the old page and attaches the new one, so the dialog stays in
            // step with the collection.
            set { RemoveAt(index); Insert(index, value); }
        }

        public WizardPage this[string name]
        {
            // Returns the first page whose Name matches, or null when none does.
            get { return List.Cast<WizardPage>().Where(page => page.Name == name).FirstOrDefault(); }
        }

        public void Add(WizardPage item)
        {
            List.Add(item);
            item.ParentWizard = m_WizardDialog;
            m_WizardDialog.InternalAddPage(item);
        }

        public void AddRange(WizardPage[] items)
        {
            foreach(WizardPage item in items)
                Add(item);
        }

        public new void Clear()
        {
            // Pages are copied first because Remove changes the list, which would break a loop
            // over it.
            var items = new WizardPage[List.Count];
            List.CopyTo(items, 0);

            foreach(WizardPage item in items)
                Remove(item);

            List.Clear();
        }

        public bool Contains(WizardPage item)
        {
            return List.Contains(item);
        }

        public void CopyTo(WizardPage[] array, int arrayIndex)
        {
            List.CopyTo(array, arrayIndex);
        }

        public new void Remove(WizardPage item)
        {
            // Unlike RemoveAt, the dialog is told before the page is detached and taken out of the
            // list.
            m_WizardDialog.InternalRemovePage(item);
            item.ParentWizard = null;
            List.Remove(item);
        }

        public new void Dispose()
        {
            foreach(WizardPage item in List)
            {
                m_WizardDialog.InternalRemovePage(item);
                item.ParentWizard = null;
                item.Dispose();
            }

            List.Clear();
        }
    }
}
