/*
 * Describes the application's windows to the rest of the program. IEMForm exposes a window's
 * document, geometry, visibility, layout, activation and toolbar members, together with the active
 * map page and its change event. IEMMainForm adds the main window's tab control, menus, toolbar,
 * status bar, docking manager, close handling and locking.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.MenuSupport;
using BriveVik.Easymap.Controls.Docking;
using BriveVik.Easymap.Controls.Controls;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App {
    /// <summary>
    /// Besides its own members, an implementer must supply a window handle, ISynchronizeInvoke for
    /// marshalling calls to the UI thread, and IContainerControl.
    /// </summary>
    public interface IEMForm : System.Windows.Forms.IWin32Window, System.ComponentModel.ISynchronizeInvoke, System.Windows.Forms.IContainerControl {

        EMDocument Document {
            get;
            set;
        }

        int Width {
            get;
            set;
        }

        int Height {
            get;
            set;
        }

        Point Location {
            get;
            set;
        }

        Size Size {
            get;
            set;
        }

        bool Visible {
            get;
            set;
        }

        bool UseWaitCursor {
            get;
            set;
        }

        bool IsDisposed {
            get;
        }

        void SuspendLayout();
        void ResumeLayout();
        void Refresh();

        void StartDelayedInitializeTimer();
        void UpdateToolbar();

        string InitialOpenFileDirectory {
            get;
            set;
        }

        void Activate();

        void ActivateComponent(ILTComponent component);
        /// <summary>
        /// Unlike ActivateComponent, this returns a bool, so a caller can act on its outcome for
        /// type t.
        /// </summary>
        bool ActivateComponentByType(Type t);

        void Show();
        void Hide();
        void Close();
        bool InsertableMode {
            get;
            set;
        }

        event EventHandler ActivePageChanged;

        MapView ActivePage {
            get;
            set;
        }

    }


    /// <summary>
    /// An implementer also provides the menu strip, tool strip and status strip support interfaces.
    /// </summary>
    public interface IEMMainForm : IEMForm, BriveVik.Common.Winforms.ComponentModel.ILTMenuStripSupport, BriveVik.Common.Winforms.ComponentModel.ILTToolStripSupport, BriveVik.Common.Winforms.ComponentModel.ILTStatusStripSupport {

        ITabControl TabControl {
            get;
        }

        MenuSupport.MenuSupport MenuSupport {
            get;
        }

        StatusBarHelper StatusBar {
            get;
        }

        IDockingManager DockingManager {
            get;
        }

        MenuStrip MainMenuStrip {
            get;
        }

        ToolStrip MainToolStrip {
            get;
        }

        bool IgnoreContentClose { get; set; }

        event FormClosedEventHandler FormClosed;

        void Lock();
        void Unlock();
    }
}
