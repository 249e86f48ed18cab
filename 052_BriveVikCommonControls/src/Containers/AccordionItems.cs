/*
 * Exposes the controls held by an Accordion as an ICollection<Control> without storing any of them
 * itself. Adding and clearing are passed to the accordion's AddControl, AddControls and
 * ClearContent. Count, Contains and enumeration read the accordion's InsertedControls each time
 * they are used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Containers
{
    public class AccordionItems : ICollection<Control>
    {
        #region Public properties

        public Accordion AccordionControl
        {
            get => m_accordion;
            internal set => m_accordion = value;
        }

        public int Count => m_accordion.InsertedControls.Count;

        public bool IsReadOnly => false;

        #endregion

        #region Public methods

        public void Add(Control item)
        {
            // Items added without a flag start closed.
            AccordionControl.AddControl(item, false);
        }

        public void Add(Control item, bool initialOpened)
        {
            AccordionControl.AddControl(item, initialOpened);
        }

        public void AddRange(IEnumerable<Control> items)
        {
            AccordionControl.AddControls(items, null);
        }

        public void AddRange(IEnumerable<Control> items, System.Predicate<Control> initialOpened)
        {
            AccordionControl.AddControls(items, initialOpened);
        }

        public void AddRange(IEnumerable<Control> items, Control initialOpenedControl)
        {
            // Control does not overload ==, so this compares references: only that exact instance
            // opens, and if it isn't in items, nothing opens.
            AccordionControl.AddControls(items, _c => _c == initialOpenedControl);
        }

        public void Clear()
        {
            AccordionControl.ClearContent();
        }

        public bool Contains(Control item)
        {
            // Static Equals also matches a null entry against a null item, but FirstOrDefault then
            // returns null, so Contains(null) is always false.
            return m_accordion.InsertedControls.Where(_c => Equals(_c, item)).FirstOrDefault() != null;
        }

        public void CopyTo(Control[] array, int arrayIndex)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// This is an iterator, so InsertedControls is not read until the caller starts
        /// enumerating.
        /// </summary>
        public IEnumerator<Control> GetEnumerator()
        {
            foreach (Control control in AccordionControl.InsertedControls)
            {
                yield return control;
            }
        }

        public bool Remove(Control item)
        {
            throw new System.NotSupportedException();
        }

        #endregion

        #region Explicit implementations

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (Control control in AccordionControl.InsertedControls)
            {
                yield return control;
            }
        }

        #endregion

        /// <summary>
        /// Being internal, only this assembly can bind a collection to its accordion.
        /// </summary>
        internal AccordionItems(Accordion accordion)
        {
            m_accordion = accordion;
        }

        private Accordion m_accordion;
    }
}
