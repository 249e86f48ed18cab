/*
 * Builds a drop-down menu of commands for a map document. It creates throwaway sample structure
 * components and binds each to its control UI, then takes the commands each sample exposes and
 * wraps them for the main menu, merging those with the same name. It adds four document-level
 * commands, sorts the list and inserts the items with separators between categories. Setting
 * Document rebuilds everything after disposing the previous commands and samples. On opening,
 * category items are made visible and every command is updated; once open, group visibility is
 * checked and repeated separators are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Logging;

using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.PointStructures;

using Easy = BriveVik.Easymap.Aggregation;

using BriveVik.Easymap.Aggregation.UI.ControlUI;
using BriveVik.Easymap.Aggregation.UI.ControlUI.PointStructures;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;

using Resources = BriveVik.Easymap.Aggregation.Properties.AggregationGlobalSettings_Resources;
using BriveVik.Easymap.App.ControlUI.ContextMenus;

namespace BriveVik.Easymap.Aggregation.UI.Menu
{
  public class MainFormMenu : ToolStripMenuItem
  {
    /// <summary>
    /// Document whose commands fill the menu; while it is null, Build returns without touching the
    /// items.
    /// </summary>
    private EMDocument m_doc;
    /// <summary>
    /// Commands currently shown, owned by this menu: each one is disposed on every rebuild and in
    /// Dispose.
    /// </summary>
    private CommandCollection m_menuCommands = new CommandCollection(); 
    /// <summary>
    /// Holds at most one sample component per structure type, created on first request. The samples
    /// only supply commands and are disposed on each Build and together with the menu.
    /// </summary>
    private readonly Dictionary<AggregationStructure.AggregationStructureTypes, Easy.Components.EMAggregationStructureComponent> _sampleCommandSources =
      new Dictionary<AggregationStructure.AggregationStructureTypes, Easy.Components.EMAggregationStructureComponent>();
    /// <summary>
    /// The single sample point structure, created lazily like the aggregation samples and disposed
    /// at the same times.
    /// </summary>
    private Easy.Components.PointStructures.EMPointStructure _samplePointCommandSource;

    /// <summary>
    /// Build returns at once here because no document is set yet; items appear only once Document
    /// is assigned.
    /// </summary>
    public MainFormMenu()
    {
      InitializeComponent();
      Build();
    }
    
    /// <summary>
    /// Stores the strip that is later passed to InsertCommandItem for every item; as with the
    /// parameterless constructor, Build does nothing until Document is set.
    /// </summary>
    public MainFormMenu(ToolStrip strip)
    {
      Strip = strip;
      InitializeComponent();
      Build();
    }

    /// <summary>
    /// Releases the commands and samples after the base item; the samples are copied with ToArray
    /// before disposing, and the dictionary is cleared only afterward.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      InternalDisposeCommands();

      foreach (var c in _sampleCommandSources.Values.ToArray()) if (c != null) c.Dispose();
      _sampleCommandSources.Clear();

      if (_samplePointCommandSource != null) _samplePointCommandSource.Dispose();
      _samplePointCommandSource = null;
    }

    public ToolStrip Strip { get; set; }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFormMenu));
      // 
      // MainFormMenu
      // 
      resources.ApplyResources(this, "$this");
      this.DropDownOpening += new System.EventHandler(this.MainFormMenu_DropDownOpening);
      this.DropDownOpened += new System.EventHandler(this.MainFormMenu_DropDownOpened);
    }

    public EMDocument Document
    {
      get { return m_doc; }
      set
      {
        // Assigning any value, even the same document, rebuilds the menu; assigning null leaves
        // the old items and commands in place because Build returns early.
        m_doc = value;
        Build();
      }
    }

    public CommandCollection MenuCommands
    {
      // Returns the live collection, so callers see its contents replaced on each Build.
      get { return m_menuCommands; }
    }

    /// <summary>
    /// Disposes and clears the previous commands and samples first, so the command list is empty
    /// when the new commands are added.
    /// </summary>
    private void Build()
    {
      if (Document == null) return;
      // Items are cleared before the commands and samples they were built from are disposed.
      DropDownItems.Clear();

      InternalDisposeCommands();
      foreach (var c in _sampleCommandSources.Values.ToArray()) if (c != null) c.Dispose();
      _sampleCommandSources.Clear();
      if (_samplePointCommandSource != null) _samplePointCommandSource.Dispose();
      _samplePointCommandSource = null;

      // InternalDisposeCommands has just emptied the list; the assert checks that no command
      // carries over into the new build.
      TraceHelper.Assert(m_menuCommands.Count == 0);

      // Distrikt is added before Aggregat, so a command offered for both keeps the Distrikt
      // wrapper and only gains Aggregat in its type filter.
      AddCommands(AggregationStructure.AggregationStructureTypes.Distrikt);
      AddCommands(AggregationStructure.AggregationStructureTypes.Aggregat);
      AddPointStructureCommands();

      // These four document-level commands are added directly, without wrappers or a name check.
      var sPM = new CommandSwitchPlanungsmodus(Document);
      m_menuCommands.Add(sPM);

      var nDH = new CommandNeueDistrikthierarchie(Document);
      m_menuCommands.Add(nDH);

      var ics = new CommandImportierenStukturContext(Document);
      m_menuCommands.Add(ics);

      var ikE = new CommandKundenebeneEinfuegen(Document);
      m_menuCommands.Add(ikE);

      // The order set by CommandComparer decides which neighbours the loop below compares with
      // CategoryEquals.
      m_menuCommands.Sort(CommandComparer.Instance);
      
      var strip = Strip;
      for (int index = 0; index < m_menuCommands.Count; index++)
      {
        // Each command is inserted at the current end of DropDownItems; the returned item is then
        // used to find where a separator belongs.
        var tsmi = MapViewContextMenu.InsertCommandItem(strip, DropDownItems, m_menuCommands[index], null, DropDownItems.Count, 0) as ToolStripMenuItem;
        // The first command never gets a separator, since there is no previous command to compare
        // it with.
        if (index > 0)
        {
          // A separator is added only where the category differs from the previous command's and
          // the returned item is a ToolStripMenuItem.
          if (tsmi != null && !CommandComparer.Instance.CategoryEquals(m_menuCommands[index - 1], m_menuCommands[index]))
          {
            // For an item placed in this menu's drop-down, OwnerItem is this menu, so this branch
            // covers top-level items as well as nested ones.
            ToolStripDropDownItem parent = tsmi == null ? null : tsmi.OwnerItem as ToolStripDropDownItem;
            if (parent != null)
            {
              int i = parent.DropDownItems.IndexOf(tsmi);
              // When the item is first in its drop-down (i is 0), no separator is added, so no
              // drop-down starts with one.
              if (i >= 1)
              {
                parent.DropDownItems.Insert(i, new ToolStripSeparator());
              }
            }
            else
            {
              // Count - 1 puts the separator before the last entry; with 5 entries it goes to
              // index 4 and the former last entry moves to index 5.
              DropDownItems.Insert(DropDownItems.Count - 1, new ToolStripSeparator());
            }
          }
        }
      }
    }

    /// <summary>
    /// Disposes every current command and then empties the list, so Build starts from zero.
    /// </summary>
    private void InternalDisposeCommands()
    {
      foreach (Command c in m_menuCommands) c.Dispose();
      m_menuCommands.Clear();
    }

    
    /// <summary>
    /// Keeps only AggregationStructureCommand instances whose class lacks HideInMainMenuAttribute;
    /// every other command from the sample is disposed at once.
    /// </summary>
    private void AddCommands(AggregationStructure.AggregationStructureTypes typ)
    {
      IEnumerable<Command> commands = GetAllAggregationStructureCommands(typ);

      foreach (var c in commands)
      {
        if (c == null) continue;
        var command = c as AggregationStructureCommand;
        if (command == null)
        {
          c.Dispose();
          continue;
        }
        
        // With inherit set to false, IsDefined only sees the attribute on the command's own class,
        // not on its base classes.
        if (c.GetType().IsDefined(typeof(HideInMainMenuAttribute), false))
        {
          c.Dispose();
          continue;
        }
        
        var wrapper = new ArbitraryAggregationStructureCommandWrapper(command, true);
        // The match is made by name; if the found command is not an
        // ArbitraryAggregationStructureCommandWrapper, the as cast gives null and the new wrapper
        // is added as a separate entry.
        var existing = m_menuCommands.Find(_c => _c.Name.Equals(wrapper.Name)) as ArbitraryAggregationStructureCommandWrapper;
        if (existing != null)
        {
          // The same name already listed means the other structure type offered this command, so
          // the existing wrapper's filter is widened and the new wrapper is dropped.
          existing.StructureTypeFilter.Add(typ);
          wrapper.Dispose();
        }
        else
        {
          wrapper.StructureTypeFilter.Add(typ);
          // Commands from the sample must belong to this menu's document, which
          // InitSampleCommandSource hands to the control UI.
          TraceHelper.Assert(command.Document == Document && Document != null);
          m_menuCommands.Add(wrapper);
        }
      }
    }

    /// <summary>
    /// Applies the same filtering as AddCommands to the point structure sample, but without a type
    /// filter: on a duplicate name the new wrapper is simply disposed.
    /// </summary>
    private void AddPointStructureCommands()
    {
      IEnumerable<Command> commands = GetAllPointStructureCommands();

      foreach (var c in commands)
      {
        if (c == null) continue;
        var command = c as PointStructureCommand;
        if (command == null)
        {
          c.Dispose();
          continue;
        }
        
        if (c.GetType().IsDefined(typeof(HideInMainMenuAttribute), false))
        {
          c.Dispose();
          continue;
        }
        
        var wrapper = new ArbitraryPointStructureCommandWrapper(command, true);
        var existing = m_menuCommands.Find(_c => _c.Name.Equals(wrapper.Name)) as ArbitraryPointStructureCommandWrapper;
        if (existing == null)
        {
          m_menuCommands.Add(wrapper);
        }
        else
        {
          wrapper.Dispose();
        }
      }
    }

    /// <summary>
    /// Bind runs while the short-lived control UI still exists; after it is disposed, only
    /// sample.Commands is read.
    /// </summary>
    private void InitSampleCommandSource(AggregationStructure.AggregationStructureTypes typ)
    {
      // GetAllAggregationStructureCommands checks the key first, so each type gets at most one
      // sample per build.
      TraceHelper.Assert(!_sampleCommandSources.ContainsKey(typ));

      Easy.Components.EMAggregationStructureComponent sample = new Easy.Components.EMAggregationStructureComponent(false);
      sample.StructureType = typ;
      // Stored before binding, so Build and Dispose still release the sample if Bind throws.
      _sampleCommandSources[typ] = sample;

      using (EMAggregationStructureComponentControlUI c = new EMAggregationStructureComponentControlUI())
      {
        c.Document = Document;
        c.Bind(sample);
      }
    }

    /// <summary>
    /// Because this is an iterator, the sample is created only when enumeration starts, which
    /// AddCommands does straight away.
    /// </summary>
    private IEnumerable<Command> GetAllAggregationStructureCommands(AggregationStructure.AggregationStructureTypes typ)
    {
      if (!_sampleCommandSources.ContainsKey(typ))
      {
        InitSampleCommandSource(typ);
      }

      if (_sampleCommandSources[typ] == null) throw new InvalidOperationException();
      foreach (Command c in _sampleCommandSources[typ].Commands)
      {
        yield return c;
      }
    }
    
    /// <summary>
    /// Point structure counterpart of InitSampleCommandSource; the sample is assigned to the field
    /// before binding.
    /// </summary>
    private void InitSamplePointCommandSource()
    {
      TraceHelper.Assert(_samplePointCommandSource == null);

      _samplePointCommandSource = new Easy.Components.PointStructures.EMPointStructure();

      using (PointStructureControlUI c = new PointStructureControlUI())
      {
        c.Document = Document;
        c.Bind(_samplePointCommandSource);
      }
    }
    
    private IEnumerable<Command> GetAllPointStructureCommands()
    {
      if (_samplePointCommandSource == null)
      {
        InitSamplePointCommandSource();
      }

      if (_samplePointCommandSource == null) throw new InvalidOperationException();
      foreach (Command c in _samplePointCommandSource.Commands)
      {
        yield return c;
      }
    }

#region Event Handler
    /// <summary>
    /// Runs after the drop-down is shown: CheckGroupItemVisibility is applied to each top-level
    /// item, then repeated separators are removed.
    /// </summary>
    private void MainFormMenu_DropDownOpened(object sender, EventArgs e)
    {
      foreach (ToolStripItem tsi in DropDownItems)
      {
        MapViewContextMenu.CheckGroupItemVisibility(tsi);
      }

      DropDownItems.RemoveDuplicateSeparators();
    }

    /// <summary>
    /// Updates every command with a null argument; it runs directly on opening and deferred through
    /// UpdateCommands.
    /// </summary>
    private void InternalUpdateCommands()
    {
      foreach (Command c in m_menuCommands)
      {
        c.Update(null);
      }
    }

    public void UpdateCommands()
    {
      // Queues the update at the lowest deferral priority instead of running it now.
      Common.Deferrer.EnqueueDeferredAction(InternalUpdateCommands, Common.Deferrer.Priority.Lowest);
    }

    private static bool IsCategoryItem(ToolStripItem tsmi)
    {
      ToolStripDropDownItem dd = tsmi as ToolStripDropDownItem;
      // A category item is a drop-down that has children and is not itself bound to a command;
      // empty drop-downs do not count.
      return dd != null && dd.HasDropDownItems && !(tsmi is ICommandBoundToolstripItem);
    }

    /// <summary>
    /// Category items are made visible and the commands updated first; DropDownOpened then runs
    /// CheckGroupItemVisibility on the items.
    /// </summary>
    private void MainFormMenu_DropDownOpening(object sender, EventArgs e)
    {
      foreach (var tsmi in DropDownItems.Cast<ToolStripItem>().Where((Func<ToolStripItem, bool>)IsCategoryItem))
      {
        tsmi.Visible = true;
      }
    
      InternalUpdateCommands();
    }

#endregion
  }
}
