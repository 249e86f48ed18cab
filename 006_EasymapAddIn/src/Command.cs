/*
 * Wraps a registered host command for COM add-ins. The command reaches the wrapper through
 * ObjectAttach from the Wrapper base, which also hooks the command's Click and Update events;
 * ObjectDetach unhooks them, so a detached command stops calling back. Properties forward straight
 * to the command. The two handlers re-raise its events with this wrapper as sender and a
 * CommandArgs built from the host arguments. Dispose clears the add-in's subscribers after base
 * disposal.
 */
using CommandType = BriveVik.Easymap.App.EMRegisteredCommandType;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using BriveVik.Common.Graphics;
using System.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Threading;
using BriveVik.Easymap.App;

namespace Easymap.AddIn
{
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ICommand))]
  public sealed class Command : Wrapper, ICommand
  {
    internal Command()
    {
    }
    internal BriveVik.Easymap.App.EMRegisteredCommand RegisteredCommand
    {
      get
      {
        // This is a direct cast. A non-command object throws InvalidCastException, and with
        // nothing attached it yields null, so the accessors below then throw
        // NullReferenceException.
        return (BriveVik.Easymap.App.EMRegisteredCommand)Object;
      }
    }

    internal override void ObjectAttach(object obj)
    {
      base.ObjectAttach(obj);
      // Null is still passed to the base and then ignored here, because there is no command whose
      // events could be hooked.
      if (obj == null) return;
      var cmd = (BriveVik.Easymap.App.EMRegisteredCommand)obj;
      cmd.Click += new BriveVik.Easymap.App.EMRegisteredCommandDelegate(cmd_Click);
      cmd.Update += new BriveVik.Easymap.App.EMRegisteredCommandDelegate(cmd_Update);
    }

    internal override void ObjectDetach(object obj)
    {
      base.ObjectDetach(obj);
      if (obj == null) return;
      var cmd = (BriveVik.Easymap.App.EMRegisteredCommand)obj;
      cmd.Click -= cmd_Click;
      cmd.Update -= cmd_Update;
    }

    public string Caption
    {
      get
      {
        return RegisteredCommand.Text;
      }
      set
      {
        RegisteredCommand.Text = value;
      }
    }

    public bool IsChecked
    {
      get
      {
        return RegisteredCommand.Checked;
      }
      set
      {
        RegisteredCommand.Checked = value;
      }
    }

    public bool IsEnabled
    {
      get
      {
        return RegisteredCommand.Enabled;
      }
      set
      {
        RegisteredCommand.Enabled = value;
      }
    }

    public bool IsVisible
    {
      get
      {
        return RegisteredCommand.Visible;
      }
      set
      {
        RegisteredCommand.Visible = value;
      }
    }

    public CommandType CommandType
    {
      get
      {
        return RegisteredCommand.Type;
      }
      set
      {
        RegisteredCommand.Type = value;
      }
    }

    public Image Image
    {
      set
      {
        // The property is write-only. The image is converted with FromGDI and held by a fixed icon
        // provider, which replaces any earlier provider.
        RegisteredCommand.IconProvider = new StaticImageIconProvider(value.FromGDI());
      }
    }

    public event CommandEventHandler Click;
    public event CommandEventHandler Update;

    public Keys ShortcutKeys
    {
      get
      {
        return RegisteredCommand.ShortcutKeys;
      }
      set
      {
        RegisteredCommand.ShortcutKeys = value;
      }
    }

    void cmd_Update(object sender, EMRegisteredCommandArgs e)
    {
      if (Update != null)
      {
        Update(this, new CommandArgs(e));
      }
    }

    void cmd_Click(object sender, EMRegisteredCommandArgs e)
    {
      if (Click != null)
      {
        Click(this, new CommandArgs(e));
      }
    }

    public override void Dispose()
    {
      base.Dispose();
      // Clearing both events drops this wrapper's references to the add-in's handlers.
      Click = null;
      Update = null;

    }
  }
}
