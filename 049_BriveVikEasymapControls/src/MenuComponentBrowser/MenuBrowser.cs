using System;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using System.ComponentModel.Design;

namespace BriveVik.Easymap.Controls.MenuComponentBrowser
{
    /// <summary>
    /// Menu item that builds its submenus lazily from an ILTContainer tree, one level each time a
    /// submenu opens.
    /// </summary>
    public class MenuBrowser : ToolStripMenuItem
    {
        public MenuBrowser(ILTContainer rootItem)
        {
            // The Tag holds the component; the opening handler reads it back for each level.
            Tag = rootItem;
            DropDownOpening += new EventHandler(MenuBrowser_DropDownOpening);

            // A placeholder child makes the submenu arrow appear before any real items are built.
            DropDownItems.Add(CreateDummyItem());//Automatisches aufrufen nur wg der Aufklappmarke in der UI
        }

        protected ToolStripMenuItem CreateDummyItem()
        {
            ToolStripMenuItem dummy = new ToolStripMenuItem("Keine Auswahl verfügbar");
            dummy.Enabled = false;
            return dummy;
        }
        public event EventHandler ItemSelected;
        private void FireItemSelected(object sender)
        {
            if (ItemSelected != null)
            {
                ItemSelected(sender, EventArgs.Empty);
            }
        }
        private void itm_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem itm = (ToolStripMenuItem)sender;
            // Placeholder entries have no component Tag, so clicks on them fire no selection.
            if (itm.Tag is ILTComponent)
            {
                FireItemSelected(itm);
            }
        }

        public event QueryItemEventHandler QueryItem;

        private void FireQueryItem(QueryItemEventArgs e)
        {
            if (QueryItem != null)
            {
                QueryItem(this, e);
            }
        }
        private void MenuBrowser_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem itm = (ToolStripMenuItem)sender;
            ILTComponent c = (ILTComponent)itm.Tag;
            // Rebuilt on every opening, so changes in the tree show up the next time the menu
            // opens.
            itm.DropDownItems.Clear();
            if (!(c is ILTContainer)) return;
            QueryItems(itm.Tag as ILTContainer, itm);
            // Only the root gets a placeholder when nothing is found; an empty nested submenu
            // stays empty.
            if(itm.DropDownItems.Count ==0 && itm==this)
            itm.DropDownItems.Add(CreateDummyItem());
        }
        private void QueryItems(ILTContainer container, ToolStripMenuItem item)
        {

            // Hidden components are skipped, but their children are added to the same menu level
            // unless the type is marked HideChildNodes.
            foreach (ILTComponent cur in container.Items)
            {
                //Überspringen wenn ausgeblendet werden soll, jedoch weiter beachten, wenn Kinder ausgeblendet werden sollen.
                if (HideNode.IsDefined(cur) && !cur.GetType().IsDefined(typeof(HideChildNodes),false))
                {
                    if (cur is ILTContainer)
                    {
                        QueryItems(cur as ILTContainer, item);
                    }
                    continue;
                }

                ToolStripMenuItem newItem = new ToolStripMenuItem(cur.Caption);
                newItem.DropDownOpening += new EventHandler(MenuBrowser_DropDownOpening);
                newItem.Click +=new EventHandler(itm_Click);
                
                newItem.Tag = cur;

                // Subscribers may change the new item, cancel adding it, or suppress its children.
                QueryItemEventArgs e = new QueryItemEventArgs(container,cur,newItem);

                FireQueryItem(e);

                //Wenn im Event CancelAdd gesetzt wurde, wird das Element nicht hinzugefügt
                if (e.CancelAdd)
                {
                    //Kinder evtl dennoch nicht ignorieren
                    if (!e.CancelChilds)
                    {
                        if (cur is ILTContainer)
                        {
                            // The children of a cancelled item move up into the current menu
                            // level.
                            QueryItems(cur as ILTContainer, item);
                        }
                    }

                }
                else
                {
                    item.DropDownItems.Add(newItem);
                    
                    if (!e.CancelChilds)
                    {
                        // Without this placeholder the item has no arrow, so its children can
                        // never be opened.
                        newItem.DropDownItems.Add(CreateDummyItem());//Automatisches aufrufen nur wg der Aufklappmarke in der UI
                    }
                }

            }
            //Wenn keine Einträge hinzugefügt wurden, wird der Container selbst abgefragt.
            if (item.DropDownItems.Count == 0 && item.Tag == (object)container)
            {
                // Passed with a null container and a null menu item so subscribers can tell this
                // query about the empty container apart from per-item queries.
                QueryItemEventArgs e = new QueryItemEventArgs(null,container as ILTComponent,null);

                FireQueryItem(e);
                if (!e.CancelChilds)
                    item.DropDownItems.Add(CreateDummyItem());//Automatisches aufrufen nur wg der Aufklappmarke in der UI

            }
        }
    }
    /// <summary>
    /// Delegate für das Ereignis, das beim Abfragen eines Menüeintrags aufgerufen wird.
    /// </summary>
    public delegate void QueryItemEventHandler(object sender, QueryItemEventArgs e);

   
    /// <summary>
    /// Klasse für die Übergabeparameter des Ereignisses, das beim Abfragen eines Menüeintrags aufgerufen wird.
    /// </summary>
    public class QueryItemEventArgs : EventArgs
    {
        /// <summary>
        /// Gibt an, ob das Hinzufügen des Eintrags unterbleiben soll
        /// </summary>
        public bool CancelAdd;
        /// <summary>
        /// Gibt an, ob die Kind-Einträge übergangen werden sollen
        /// </summary>
        public bool CancelChilds;
        public ILTContainer Container;
        public ILTComponent Component;
        public ToolStripMenuItem ToolStripItem;

        public QueryItemEventArgs(ILTContainer container, ILTComponent component, ToolStripMenuItem itm)
        {
            Container = container;
            Component = component;
            ToolStripItem = itm;
        }
    }
}
