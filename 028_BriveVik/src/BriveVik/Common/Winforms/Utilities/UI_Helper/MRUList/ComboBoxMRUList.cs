/*
 * Extends combo boxes with a SubKey property and ties each box to an MRU list kept under that key.
 * All boxes share the one base list, so every handler first switches the base SubKey to the box's
 * key and then calls Load. On Enter the box's items are replaced with the list's filenames. On
 * Leave the box's text goes to AddFile. LoadAll and SaveAll run these same steps for each
 * registered box without waiting for focus events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Utilities;
using BriveVik.Common.Utilities.UI_Helper.MRUList;

namespace BriveVik.Common.Winforms.Utilities.UI_Helper.MRUList
{
    [ProvideProperty("SubKey", typeof(ComboBox))]
    public class ComboBoxMRUList : BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList, IExtenderProvider
    {
        /// <summary>
        /// A box is in this map exactly when its Enter and Leave handlers are attached.
        /// </summary>
        protected Dictionary<ComboBox, string> m_Objects = new Dictionary<ComboBox, string>();

        public ComboBoxMRUList()
            : base()
        {
        }

        public ComboBoxMRUList(IContainer container)
            : base(container)
        {
        }

		/// <summary>
		/// A null or empty value unregisters the box and detaches its handlers. A new key for a box
		/// that is already registered only replaces the key, so handlers are never attached twice.
		/// </summary>
		public void SetSubKey(ComboBox c, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                if(m_Objects.ContainsKey(c))
                    m_Objects.Remove(c);
                c.Enter-=new EventHandler(c_Enter);
                c.Leave-=new EventHandler(c_Leave);
            }
            else
            {
                if (m_Objects.ContainsKey(c))
                {
                    m_Objects[c] = value;
                    return;
                }
                m_Objects.Add(c, value);
                c.Enter+=new EventHandler(c_Enter);
                c.Leave+=new EventHandler(c_Leave);
            }
        }

        /// <summary>
        /// Lädt die MRU Liste in alle Comboboxen
        /// </summary>
        public void LoadAll()
        {
            foreach (KeyValuePair<ComboBox, string> kvp in m_Objects)
            {
                c_Enter(kvp.Key, EventArgs.Empty);
            }
        }

        public void SaveAll()
        {
            foreach (KeyValuePair<ComboBox, string> kvp in m_Objects)
            {
                c_Leave(kvp.Key, EventArgs.Empty);
            }
        }

        void c_Leave(object sender, EventArgs e)
        {
            SubKey = GetSubKey((ComboBox)sender);
            Load();
            // Load runs first so the text is added to this box's list, not to the list of the box
            // that was used before.
            OnAdd(sender);
        }

        void c_Enter(object sender, EventArgs e)
        {
            SubKey = GetSubKey((ComboBox)sender);
            Load();
            OnFill(sender);
        }

        protected void OnFill(object sender)
        {
            ComboBox c = (ComboBox)sender;

            // Clearing first makes the items mirror the current list exactly, with no entries left
            // from another key.
            c.Items.Clear();
            foreach (IMRUItem i in Items)
            {
                c.Items.Add(i.Filename);
            }
        }

        protected void OnAdd(object sender)
        {
            ComboBox c = (ComboBox)sender;

            AddFile(c.Text, false);
        }

        public string GetSubKey(ComboBox c)
        {
            if (m_Objects.ContainsKey(c))
                return m_Objects[c];
            else return null;
        }



        /// <summary>
        /// Only ComboBox instances receive the SubKey property in the designer.
        /// </summary>
        public virtual bool CanExtend(object extendee)
        {
            if (extendee is ComboBox)
                return true;
            else
                return false;
        }
    }
}
