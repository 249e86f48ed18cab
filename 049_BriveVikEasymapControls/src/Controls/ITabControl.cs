/*
 * Declares the tab control abstraction: pages as a list of disposable ITabPage, selection by page
 * or by index, flags for showing the tabs and an add tab, the hosted WinForms Control, and events
 * for selection changes and add requests.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Drawing;

namespace BriveVik.Easymap.Controls.Controls
{
    /// <summary>
    /// Steuerelement mit Registerkarten.
    /// </summary>
    public interface ITabControl
    {
        ITabPageCollection TabPages { get; }

        ITabPage CreatePage();

        ITabPage SelectedTab { get; set; }

        int SelectedIndex { get; set; }

        bool ShowTabs { get; set; }

        bool ShowAddTab { get; set; }

        Control Control { get; }

        event TabControlSelectionChangedHandler SelectionChanged;

        event EventHandler AddTabRequested;
    }

    /// <summary>
    /// Registerkarte eines ITabControl.
    /// </summary>
    public interface ITabPage : IDisposable
    {
        Control Control { get; set; }

        string Title { get; set; }

        string Name { get; set; }

        IImage Image { get; set; }

        bool Selected { get; set; }
    }

    /// <summary>
    /// Auflistung von Registerkarten.
    /// </summary>
    public interface ITabPageCollection : IList<ITabPage>
    {
        /// <summary>
        /// CrownwoodTabCollectionWrapper returns null for an unknown name and throws
        /// NotSupportedException on set.
        /// </summary>
        ITabPage this[string name] { get; set; }
    }

    public delegate void TabControlSelectionChangedHandler(object sender, TabControlSelectionChangedArgs args);
}
