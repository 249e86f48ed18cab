using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using BriveVik.Common.Winforms;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App
{
	/// <summary>
	/// Der EMRegisteredCommand ist ein spezieller Command der über den CommandManager
	/// von Easymap verwaltet wird. Über diese Commands werden nicht nur Funktionalitäten
	/// der Easymap-Applikation selber bereitgestellt, sondern auch die Add-Ins und
	/// die Plugins können hierüber Funktionalitäten bereitstellen.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Text={Text}, Type={GetType()}")]
	public sealed class EMRegisteredCommand : IDisposable, BriveVik.Common.ComponentModel.IWrapperObject, BriveVik.Common.Graphics.IIconProvider
	{
		/// <summary>
		/// Defaults for the parameterless constructor: type Extras, text "Befehl", visible and
		/// enabled.
		/// </summary>
		private EMRegisteredCommandType m_Type = EMRegisteredCommandType.Extras;
		private string m_Text = "Befehl";
		private bool m_Visible = true;
		private bool m_Enabled = true;
		private bool m_Checked;
		private string m_Category;
		private int m_ordinal;

		/// <summary>
		/// Category of the place where commands of add-ins (extensions) are put, after the
		/// built-in places "10" to "40".
		/// </summary>
		public const string COMMANDPLACE_Extension = "90";
		private object m_Wrapper;

		/// <summary>
		/// Erzeugt ein neue Instanz eines EMRegisteredCommand.
		/// </summary>
		public EMRegisteredCommand()
		{
		}

		/// <summary>
		/// Erzeugt ein neue Instanz eines EMRegisteredCommand.
		/// </summary>
		public EMRegisteredCommand(EMRegisteredCommandType type, string text)
		{
			this.m_Type = type;
			this.m_Text = text;
		}

		/// <summary>
		/// Liefert den Typ des Commands.
		/// </summary>
		public EMRegisteredCommandType Type
		{
			get => this.m_Type;
         set => this.m_Type = value;
      }

		/// <summary>
		/// Liefert oder setzt die Category des Tools.
		/// </summary>
		public string Category
		{
			get => this.m_Category;
         set => this.m_Category = value;
      }

		/// <summary>
		/// Liefert die Ordnungsziffer des Tools.
		/// </summary>
		public int Ordinal
		{
			get => this.m_ordinal;
         set => this.m_ordinal = value;
      }

		/// <summary>
		/// Liefert oder setzt ob der Befehl zur Laufzeit
		/// sichtbar ist.
		/// </summary>
		public bool Visible
		{
			get => this.m_Visible;
         set => this.m_Visible = value;
      }

		/// <summary>
		/// Liefert oder setzt ob der Befehl zur Laufzeit
		/// verfügbar ist.
		/// </summary>
		public bool Enabled
		{
			get => this.m_Enabled;
         set => this.m_Enabled = value;
      }

		/// <summary>
		/// Liefert oder setzt ob der Befehl zur Laufzeit
		/// aktiviert ist.
		/// </summary>
		public bool Checked
		{
			get => this.m_Checked;
         set => this.m_Checked = value;
      }

		/// <summary>
		/// Liefert den Text des Commands.
		/// </summary>
		public string Text
		{
			get => this.m_Text;
         set => this.m_Text = value;
      }

		/// <summary>
		/// Liefert oder setzt den IconProvider des Commands.
		/// </summary>
		public BriveVik.Common.Graphics.IIconProvider IconProvider { get; set; }

		/// <summary>
		/// Liefert oder setzt eine Kurzbefehls-Sequenz.
		/// </summary>
		public Keys ShortcutKeys { get; set; }

		/// <summary>
		/// Wird ausgelöst, wenn der Command ausgeführt wird.
		/// </summary>
		public event EMRegisteredCommandDelegate Click;

		/// <summary>
		/// Wird ausgelöst, wenn der Zustand des Commands aktualisiert wird.
		/// </summary>
		public event EMRegisteredCommandDelegate Update;

		internal void FireCommand(object sender, EMDocument doc)
		{
			// The execution is traced and measured as a telemetry operation, even when no handler
			// is attached.
			System.Diagnostics.Trace.TraceInformation("Command Execute: {0}, {1}", this.Text, this.Type);

			using var op = BriveVik.Services.Telemetry.StartOperation("EMRegisteredCommand.Execute");

			try
			{
				// Without a subscriber the command does nothing. The operation is then recorded
				// without the Text and Type properties.
				if (this.Click != null)
				{
					op.Properties["Text"] = this.Text;
					op.Properties["Type"] = this.Type.ToString();
					this.Click(this, new EMRegisteredCommandArgs(sender, doc));
				}
			}
			catch (Exception ex)
			{
				// Handler exceptions are marked as failed in telemetry and shown to the user
				// instead of propagating. doc.Form is used as the owner window, so doc must not be
				// null on this path.
				op.Success = false;
				BriveVik.Common.Logging.TraceHelper.DisplayError(doc.Form.ToIWindow(), ex, Properties.Resources.AddInError, true);
			}
		}

		/// <summary>
		/// Unlike FireCommand, exceptions in Update handlers are not caught here.
		/// </summary>
		internal void FireUpdateCommand(object sender, EMDocument doc)
		{
			if (this.Update != null)
			{
				this.Update(this, new EMRegisteredCommandArgs(sender, doc));
			}
		}

		#region IDisposable Members
		/// <summary>
		/// Entsorgt diesen Wrapper, wenn es sich beim
		/// Wrapper-Objekt um ein IDisposable handelt.
		/// </summary>
		public void Dispose()
		{
			// The wrapper is only reset if it is disposable. A non-disposable wrapper stays
			// referenced.
			if (this.m_Wrapper is IDisposable disposable)
			{
				disposable.Dispose();
				this.m_Wrapper = null;
			}

			// Removing all subscribers turns later FireCommand and FireUpdateCommand calls into
			// no-ops.
			this.Click = null;
			this.Update = null;
		}
		#endregion

		#region IWrapperObject Members
		object BriveVik.Common.ComponentModel.IWrapperObject.Wrapper
		{
			get => this.m_Wrapper;
         set => this.m_Wrapper = value;
      }
		#endregion

		#region IIconProvider Members
		/// <summary>
		/// Liefert einen Button-Image.
		/// </summary>
		public IImage GetIcon(BriveVik.Common.Graphics.IconProviderArgs args)
		{
			// Without an IconProvider the command has no icon and returns null.
			return this.IconProvider?.GetIcon(args);
		}
		#endregion
	}
}
