using System.Text;
using BriveVik.Easymap.App.Doc;
using System.Windows.Forms;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.Aggregation.UI.OrganigramView;
using BriveVik.Common.CommandSupport.Controls;

namespace BriveVik.Easymap.Aggregation.UI.Menu
{
   [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
   [System.Diagnostics.DebuggerNonUserCode]
   internal class OrganigramElementMenu : 
      AggregationElementMenu
   {
      private static System.Resources.ResourceManager resourceMan;
      private static System.Globalization.CultureInfo resourceCulture;
      private OrganigramContextMenu m_orgaMenu = new OrganigramContextMenu(null);

      /// <summary>
      /// Default Constructor
      /// </summary>
      public OrganigramElementMenu() : base(null, null){}

      /// <summary>
      /// This class may only be instatiated by EasyMap
      /// </summary>
      /// <param name="control"></param>
      /// <param name="doc"></param>
      public OrganigramElementMenu(System.Windows.Forms.Control control, EMDocument doc)
         : base(control, doc)
      {
         ContextMenu.Items.Add(new ToolStripSeparator());
         m_orgaMenu.Document = doc;
         m_orgaMenu.OrgaTreeView = Organigramansicht.Tree;
         MergeOrganigramMenu();
         ContextMenu.Opening += new System.ComponentModel.CancelEventHandler(ContextMenu_Opening);
      }

      private void MergeOrganigramMenu()
      {
         ToolStripManager.Merge(m_orgaMenu, ContextMenu);
         CommandBoundToolStripMenuItem.NotifyToolstripChanged(ContextMenu.Items);
      }

      private void ContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
      {
         m_orgaMenu.UpdateItems(sender);
         //check and remove empty separators
         ContextMenu.Items.RemoveDuplicateSeparators();
         ContextMenu.CheckItemSizes();
      }
      
      OrganigramView.Organigramansicht Organigramansicht
      {
         get { return this.Control as Organigramansicht; }
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static System.Resources.ResourceManager ResourceManager
      {
         get
         {
            if (resourceMan == null)
            {
               System.Resources.ResourceManager temp = new System.Resources.ResourceManager("BriveVik.Easymap.Aggregation.UI.Menu.OrganigramElementMenu", typeof(OrganigramElementMenu).Assembly);
               resourceMan = temp;
            }
            return resourceMan;
         }
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static System.Globalization.CultureInfo Culture
      {
         get { return resourceCulture; }
         set { resourceCulture = value; }
      }

      internal static string GebietsnamenZeigen
      {
         get { return ResourceManager.GetString("GebietsnamenZeigen", resourceCulture); }
      }

      internal static string GebietsnummerZeigen
      {
         get { return ResourceManager.GetString("GebietsnummerZeigen", resourceCulture); }
      }

      internal static string SperrungenZeigen
      {
         get { return ResourceManager.GetString("SperrungenZeigen", resourceCulture); }
      }
   }
}
