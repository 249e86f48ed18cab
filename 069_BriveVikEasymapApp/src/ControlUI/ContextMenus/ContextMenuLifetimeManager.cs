using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.ControlUI.ContextMenus {
    /// <summary>
    /// Managed the lifetime of context menus
    /// </summary>
    /// <remarks>
    /// Behavior if AutoDispose is disabled: It is recommanded to uncouple the Owner of the ContextMenu from the ContextMenu
    /// by running
    /// this.ContextMenu = null
    /// </remarks>
    public class ContextMenuLifetimeManager : IComponent {
        #region ctor
        /// <summary>
        /// Constructor should be used for shorten lines, if the default behavior is wanted
        /// because <see cref="AutoDisposeContextMenu"/> is set to <see langword="true"/>
        /// </summary>
        public ContextMenuLifetimeManager() { }
        /// <summary>
        /// Constructor should be used for shorten lines, if the default behavior is wanted
        /// because <see cref="AutoDisposeContextMenu"/> is set to <see langword="true"/>
        /// </summary>
        public ContextMenuLifetimeManager(IContainer c) {
            // Adding itself to the container makes the container's Dispose also dispose the last
            // context menu.
            if (c != null)
                c.Add(this);
        }
        #endregion

        /// <summary>
        /// A weak reference, so a menu that nothing else holds can still be collected. Disposing it
        /// is then skipped.
        /// </summary>
        private WeakReference<IDisposable> _LastCtxMenu;

        /// <summary>
        /// Gets or sets a value in relation to using and removing of the last used context menu
        /// </summary>
        /// <remarks>
        /// <para>
        /// No other context menu user/OWNER should exist!
        /// </para>
        /// </remarks>
        [DefaultValue(true)]
        public bool AutoDisposeContextMenu { get; set; } = true;

        #region IComponent
        /// <summary>
        /// Release the stored control
        /// </summary>
        public void Dispose() {
            // With AutoDispose off, the menu is left to its owner and only the Disposed event
            // fires.
            if (AutoDisposeContextMenu)
                DisposeLastContextMenu();

            Disposed?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// IComponent Impl
        /// </summary>
        public System.ComponentModel.ISite Site { get; set; }
        /// <summary>
        /// IComponent Impl
        /// </summary>
        public event EventHandler Disposed;
        #endregion

        /// <summary>
        /// Dispose manually the last context menu
        /// </summary>
        public void DisposeLastContextMenu() {
            IDisposable ctxMenu = null;
            // A collected or never-set target is skipped. The reference is cleared in every case,
            // so calling this twice is harmless.
            if (_LastCtxMenu != null && _LastCtxMenu.TryGetTarget(out ctxMenu))
                ctxMenu.Dispose();
            _LastCtxMenu = null;
        }
        /// <summary>
        /// Sets the last context menu in order to handle its lifetime
        /// </summary>
        /// <param name="ctx">the current context menu</param>
        public void ReplaceContextMenu(IDisposable ctx) {
            // The previous menu is disposed before the new one is stored, so at most one menu is
            // tracked at a time.
            if (AutoDisposeContextMenu) DisposeLastContextMenu();
            _LastCtxMenu = new WeakReference<IDisposable>(ctx);
        }
    }
}
