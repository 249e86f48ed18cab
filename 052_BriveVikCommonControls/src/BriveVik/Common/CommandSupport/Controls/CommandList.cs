/*
 * A UserControl that lists commands as a vertical toolstrip of buttons and relays their Executing
 * and Executed events. AddCommand swaps Helper's static item factory for one that makes buttons
 * falling back to DefaultCommandImage. It then inserts and styles the item, records it in
 * m_commandItems, and subscribes to the command's events. ClearCommands undoes this: it
 * unsubscribes, optionally disposes the commands, and empties the map and the toolstrip.
 * CommandExecuteEventArgs carries the raising command together with the command's own event
 * arguments.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace BriveVik.Common.CommandSupport.Controls
{
    /// <summary>
    /// Event argument for the command list execution.
    /// </summary>
    public class CommandExecuteEventArgs
    {
        /// <summary>
        /// Constructs the event arguments given the already existing arguments.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="innerArgs"></param>
        public CommandExecuteEventArgs( ICommand command, EventArgs innerArgs )
        {
            // Both values are stored as given; either may be null.
            Command = command;
            InnerArgs = innerArgs;
        }
        /// <summary>
        /// Gets the command associated with this event.
        /// </summary>
        public ICommand Command { get; private set; }
        /// <summary>
        /// Gets the original event arguments.
        /// </summary>
        public EventArgs InnerArgs { get; private set; }

    }
    /// <summary>
    /// A list of commands displayed using a toolstrip.
    /// </summary>
    public partial class CommandList
        : UserControl
    {
        /// <summary>
        /// Fallback image for buttons that have no image of their own; it is read again at each
        /// use.
        /// </summary>
        private Image m_defaultCommandImage;

        /// <summary>
        /// Maps each added command to the last item created for it; Commands returns these keys.
        /// </summary>
        Dictionary<Command, ToolStripItem> m_commandItems = new Dictionary<Command, ToolStripItem>();

        //-------------------------------------------
        /// <summary>
        /// Constructor.
        /// </summary>
        public CommandList()
        {
            InitializeComponent();
        }
        //-----------------------------------------------
        protected override void Dispose( bool disposing )
        {
            // ClearCommands runs even when disposing is false, so handlers are removed on both
            // dispose paths.
            ClearCommands();
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        //---------------------------------
        [DefaultValue( null )]
        public Image DefaultCommandImage
        {
            get
            {
                return m_defaultCommandImage;
            }
            set
            {
                m_defaultCommandImage = value;
            }
        }
        //-----------------------------------
        private class CommandListToolstripButton
            : CommandBoundToolstripButton
        {
            CommandList m_cl;

            public CommandListToolstripButton( CommandList cl, Command c )
            {
                // Shows text next to the image, unlike the image-only bound buttons.
                DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                m_cl = cl;
                // Set before Command is assigned, so the button has the fallback image from the
                // start.
                Image = m_cl.DefaultCommandImage;
                Command = c;
            }
            public override Image Image
            {
                get
                {
                    // The fallback is read when the getter runs. Buttons without their own image
                    // follow later changes to DefaultCommandImage.
                    var i = base.Image;
                    if( i != null )
                        return i;
                    return m_cl.DefaultCommandImage;
                }
                set
                {
                    // A null image is replaced by the default that applies at the time of the
                    // call.
                    if( value != null )
                        base.Image = value;
                    else
                        base.Image = m_cl.DefaultCommandImage;
                }
            }
        }

        //-------------------------------
        private class CommandListToolstripItemFactory
            : IToolstripItemFactory
        {
            CommandList _CommandList;
            public CommandListToolstripItemFactory( CommandList commandList )
            {
                _CommandList = commandList;
            }
            public ToolStripButton CreateToolstripButton( Command c )
            {
                var r = new CommandListToolstripButton( _CommandList, c );
                return r;
            }

            /// <summary>
            /// Drop-down buttons and menu items come from the default factory and do not use the
            /// list's fallback image.
            /// </summary>
            public ToolStripDropDownButton CreateToolStripDropDownButton( Command c )
            {
                return DefaultToolstripItemFactory.Instance.CreateToolStripDropDownButton( c );
            }

            public ToolStripMenuItem CreateToolstripMenuItem( Command c )
            {
                return DefaultToolstripItemFactory.Instance.CreateToolstripMenuItem( c );
            }
        }
        //-----------------------------------
        public void AddCommand( Command c )
        {
            var info = new Helper.InsertCommandItemArgs();
            info.Command = c;
            info.ItemType = Helper.ItemTypes.Toolbar;
            info.Items = toolStrip1.Items;
            info.InsertPosition = int.MaxValue;

            // Helper.ToolstripItemFactory is static and shared. It is replaced only while the item
            // is inserted, and restored in finally even if InsertCommandItem, Update or
            // InitMenuItem throws.
            var oldFactory = Helper.ToolstripItemFactory;
            Helper.ToolstripItemFactory = new CommandListToolstripItemFactory( this );
            try
            {
                var tabItem = Helper.InsertCommandItem( info );
                tabItem.Update();
                InitMenuItem( tabItem );
                // Adding the same command again replaces its entry in the map; its events stay
                // subscribed once.
                m_commandItems[c] = tabItem;
            }
            finally
            {
                Helper.ToolstripItemFactory = oldFactory;
            }

            // Keeps the control from shrinking below the space its items need.
            MinimumSize = toolStrip1.PreferredSize;

            // These subscriptions come after the insertion, so a command whose insertion threw
            // gets no handlers.
            c.Executing -= command_Executing;
            c.Executed -= command_Executed;
            c.Executing += command_Executing;
            c.Executed += command_Executed;
        }
        //-----------------------------------------------
        public void ClearCommands()
        {
            ClearCommands( false );
        }
        //-----------------------------------------------
        public void ClearCommands( bool disposeCommands )
        {
            // Each command is unsubscribed before it is disposed, and the map is not changed
            // during the loop.
            foreach( var c in m_commandItems.Keys )
            {
                c.Executing -= command_Executing;
                c.Executed -= command_Executed;
                if( disposeCommands )
                    c.Dispose();
            }
            m_commandItems.Clear();
            toolStrip1.Items.Clear();
            // With no items left, nothing is reserved.
            MinimumSize = Size.Empty;
        }
        //-----------------------------------
        private void InitMenuItem( ToolStripItem mi )
        {
            // Styles the item, then each owner item up the chain; each item passed adds 10 to its
            // right margin. A top-level button takes one pass, for example from a right margin of
            // 2 to 12. The default image is then applied only to the topmost item, and only if it
            // has none.
            while( true )
            {
                mi.TextAlign = ContentAlignment.MiddleLeft;
                mi.ImageAlign = ContentAlignment.MiddleLeft;
                mi.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                var tb = mi as ToolStripDropDownButton;
                if( tb != null )
                {
                    // Hides the arrow and opens the drop-down to the left.
                    tb.ShowDropDownArrow = false;
                    tb.DropDownDirection = ToolStripDropDownDirection.Left;
                }
                var margin = mi.Margin;
                margin.Right += 10;
                mi.Margin = margin;

                if( mi.OwnerItem == null )
                    break;
                mi = mi.OwnerItem;
            }
            if( mi.Image == null )
                mi.Image = DefaultCommandImage;
        }

        public event CommandExecuteEventHandler CommandExecuting;
        public event CommandExecuteEventHandler CommandExecuted;
        //-------------------------------------------
        public IEnumerable<Command> Commands
        {
            get
            {
                return m_commandItems.Keys;
            }
        }
        //-------------------------------
        private void command_Executed( object sender, EventArgs e )
        {
            // With no subscribers, no argument object is built.
            if( CommandExecuted == null )
                return;
            // If the sender does not implement ICommand, the Command property of the arguments is
            // null.
            var args = new CommandExecuteEventArgs( sender as ICommand, e );
            CommandExecuted( this, args );
        }
        //----------------------------------
        private void command_Executing( object sender, CancelEventArgs e )
        {
            if( CommandExecuting == null )
                return;
            // The command's CancelEventArgs instance is passed on as InnerArgs, so a handler that
            // casts it back works on the same object.
            var args = new CommandExecuteEventArgs( sender as ICommand, e );
            CommandExecuting( this, args );
        }

        public override Size GetPreferredSize( Size proposedSize )
        {
            // Takes the toolstrip's preferred size. When the list is empty the height is forced to
            // 1; a preferred size of (120, 25) becomes (120, 1).
            Size s = toolStrip1.GetPreferredSize( proposedSize );
            if( toolStrip1.Items.Count == 0 )
                s.Height = 1;
            return s;
        }
    }
}
