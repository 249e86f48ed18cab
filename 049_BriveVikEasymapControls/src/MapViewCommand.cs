/*
 * Base class for commands that act on a MapView bound through BoundControl. Updates run through
 * the sealed OnUpdate, which disables the command when no map view or container is bound;
 * otherwise the virtual OnUpdate derives Available, Visible, Enabled and Checked from the
 * overridable Calc methods before Updated is raised. Subclasses begin execution with
 * CancelExecution, which refreshes that state and rejects the call with a beep when the command is
 * hidden, disabled or unbound. The undo target is looked up lazily from the map view and cached
 * until the bound control changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Undo;
using BriveVik.WinApi;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.
	Easymap.
	Controls.
	MapView_.
	Commands {
    public class MapViewCommand: XamlCommand {
		/// <summary>
		/// Cache filled by UndoManager and cleared by OnMapViewChanged.
		/// </summary>
		private IUndoTarget _undoManager;
		private Control m_boundControl;

		public MapViewCommand(IContainer c, string Text)
			: base(c, Text) {
			this.ApplyShortcutKeys = false;
		}

		protected override void Dispose(bool disposing) {
			this.MarkDisposed();
			// Clearing BoundControl runs OnMapViewChanged, which drops the cached undo target (and
			// may change the text of the bound menu items, so not from the finalizer).
			if (disposing)
				this.BoundControl = null;

			base.Dispose(disposing);
		}

        public Task ExecuteAsync() {
            // Runs the command through its ICommand implementation, with the bound map view as the
            // execution context.
            return ((ICommand)this).ExecuteAsync(this.MapView, false);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
		public MapView MapView => this.BoundControl as MapView;

		public EasyMapContainerCtrl MapContainer => this.MapView?.MapContainer;

		public IUndoTarget UndoManager {
			get {
				if (this._undoManager != null)
					return this._undoManager;

				// Resolved on first access and cached; after BoundControl changes, the next access
				// queries the new map view.
				this._undoManager = this.MapView.GetService<IUndoTarget>();

				return this._undoManager;
			}
		}

		protected WindowlessZoomableContainer GetCurrentZoomObject() {
			return this.MapContainer?.ZoomTarget;
		}

		protected GeographicArea GetLastSelectedGeographicArea() {
            return this.MapView.LastSelectedGeographicArea;
		}

		protected virtual void OnMapViewChanged() {
			this._undoManager = null;
		}

		public Control BoundControl {
			get { return this.m_boundControl; }
			set {
				this.m_boundControl = value;
				// Every assignment, even of the same control, clears the cached undo target and
				// lets subclasses react through the override.
				this.OnMapViewChanged();
			}
		}

        public event EventHandler Updated;

		/// <summary>
		/// Sealed so every subclass passes through this null check; when the check fails, the
		/// virtual OnUpdate and the Updated event are skipped.
		/// </summary>
		protected sealed override void OnUpdate(CommandUpdateArgs commandUpdateArgs) {
			if (this.MapView == null || this.MapContainer == null) {
				this.Enabled = false;
				return;
			}

            base.OnUpdate(commandUpdateArgs);
            this.OnUpdate();

            if (this.Updated != null)
                this.Updated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sealed pass-through, so subclasses steer Enabled through CalcEnabled instead of
        /// overriding the property; Visible and Available follow the same pattern.
        /// </summary>
        public sealed override bool Enabled {
			get {
				return base.Enabled;
			}
			set {
				base.Enabled = value;
			}
		}

		protected virtual bool CalcEnabled() {
			return this.MapContainer != null;
		}

		public sealed override bool Visible {
			get {
				return base.Visible;
			}
			set {
				base.Visible = value;
			}
		}

		protected virtual bool CalcVisible() {
			return true;
		}

		public sealed override bool Available {
			get {
				return base.Available;
			}
			set {
				base.Available = value;
			}
		}

		protected virtual bool CalcAvailable() {
			return true;
		}

        protected virtual bool CalcChecked() {
            // Returning the current value leaves Checked unchanged by default.
            return this.Checked;
        }

        protected virtual void OnUpdate() {
			this.Available = this.CalcAvailable();
			this.Visible = this.CalcVisible();
			// A hidden command is always disabled, and CalcEnabled is not even called in that
			// case.
			this.Enabled = this.Visible && this.CalcEnabled();
            this.Checked = this.CalcChecked();
        }

        protected bool CancelExecution(CommandExecuteArgs commandExecuteArgs) {
			// Refreshes the state first so the checks below do not rely on a stale update.
			this.Update(commandExecuteArgs.ExecutionContext);

			if (!this.Visible || !this.Enabled || this.MapView == null) {
                // Signals the rejected execution with a system beep; callers return when this
                // method yields true.
                Win32.MessageBeep(0x00000030);
				return true;
			}

			return false;
		}

		protected void TelemetryLog(string action) {
			this.SetOperationProperty("Action", action);
		}

		protected IEnumerable<T> GetSelectedObjects<T>()
			where T: class {
			return this.MapContainer.GetSelectedObjects<T>();
		}

		protected int GetAnzahlKarten() {
			// Counts the GeographicArea objects found from the container's root.
			int anzahlKarten = this.MapContainer.Root.FindByType(typeof(GeographicArea), false).Count;

			return anzahlKarten;
		}

		protected bool HasRealSelectionTarget() {
			WindowlessContainer currentTarget = this.MapContainer.SelectionTarget;

            // The root container itself does not count as a selection target.
            return currentTarget != null && !(currentTarget is WindowlessRoot);
        }
    }
}
