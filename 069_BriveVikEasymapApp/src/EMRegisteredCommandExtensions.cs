using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using BriveVik.Common.Winforms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;

namespace BriveVik.Easymap.App
{
	/// <summary>
	/// Erweiterungsmethoden für registrierte Easymap-Commands.
	/// </summary>
	public static class EMRegisteredCommandExtensions
	{
		/// <summary>
		/// Bindet eine Command-Implementierung an den registrierten Command.
		/// </summary>
		public static RegisteredCommandBinder Bind(this EMRegisteredCommand registeredCommand, BriveVik.Common.CommandSupport.ICommand implementation)
		{
			// Binding happens immediately in the constructor. Keep the returned binder to call
			// Unbind later.
			return new RegisteredCommandBinder(registeredCommand, implementation);
		}

		/// <summary>
		/// Löst die Bindung eines zuvor gebundenen registrierten Commands.
		/// </summary>
		public static void Unbind(RegisteredCommandBinder binder)
		{
			if (binder == null)
			{
				throw new ArgumentNullException();
			}

			// The binder stays usable after Unbind and could be bound again only through a new
			// instance.
			binder.Unbind();
		}

		/// <summary>
		/// Der RegisteredCommandBinder.
		/// </summary>
		public class RegisteredCommandBinder
		{
			/// <summary>
			/// Erstellt ein neues RegisteredCommandBinder-Instanz.
			/// </summary>
			public RegisteredCommandBinder(EMRegisteredCommand registeredCommand, BriveVik.Common.CommandSupport.ICommand implementation)
			{
				if (registeredCommand == null)
				{
					throw new ArgumentNullException();
				}

				if (implementation == null)
				{
					throw new ArgumentNullException();
				}

				this.RegisteredCommand = registeredCommand;
				this.Implementation = implementation;

				this.Bind();
			}

			/// <summary>
			/// Der Registered-Command.
			/// </summary>
			public EMRegisteredCommand RegisteredCommand { get; private set; }

			/// <summary>
			/// Die Command-Implementierung.
			/// </summary>
			public BriveVik.Common.CommandSupport.ICommand Implementation { get; private set; }

			private void Bind()
			{
				// Text, category and ordinal are copied once when binding. Later changes to the
				// implementation are not carried over.
				this.RegisteredCommand.Text = this.Implementation.Text;
				this.RegisteredCommand.Category = BriveVik.Common.CommandSupport.CommandHelper.GetCategory(this.Implementation, string.Empty);
				// Without an ordinal, the implementation gets 99999 and so sorts after explicitly
				// ordered commands.
				this.RegisteredCommand.Ordinal = BriveVik.Common.CommandSupport.CommandHelper.GetOrdinal(this.Implementation, 99999);

				this.RegisteredCommand.Click += this.HandleClick;
				this.RegisteredCommand.Update += this.HandleUpdate;

				// IconProvider becomes null if the implementation does not provide icons.
				this.RegisteredCommand.IconProvider = this.Implementation as BriveVik.Common.Graphics.IIconProvider;
			}

			/// <summary>
			/// Löst die Bindung des Commands.
			/// </summary>
			public void Unbind()
			{
				// Unbind does not reset Text, Category, Ordinal, Enabled or Visible. The values
				// last taken from the implementation remain.
				this.RegisteredCommand.Click -= this.HandleClick;
				this.RegisteredCommand.Update -= this.HandleUpdate;

				this.RegisteredCommand.IconProvider = null;
			}
			private static IWin32Window GetParentWindow(object sender, IWin32Window defaultResult)
			{
				// The triggering element is preferred as the owner window if it is a window
				// itself. Otherwise the document's main form is used, which can be null.
				if (sender is IWin32Window win)
				{
					return win;
				}

				return defaultResult;
			}
			private void SetDocument(EMRegisteredCommandArgs args)
			{
				// The document is set before every execution and update, because one
				// implementation serves all documents.
				if (this.Implementation is IEMDocumentProperty emDoc)
				{
					emDoc.Document = args.Document;
				}
			}

			/// <summary>
			/// async void: exceptions never reach FireCommand's try/catch, so the implementation's
			/// errors are handled here and shown over the parent window.
			/// </summary>
			private async void HandleClick(object sender, EMRegisteredCommandArgs args)
			{
				this.SetDocument(args);

				await this.Implementation.ExecuteAsync(RegisteredCommandBinder.GetParentWindow(args.Sender, args.Document?.MainForm), true);
			}

			private void HandleUpdate(object sender, EMRegisteredCommandArgs args)
			{
				this.SetDocument(args);

				this.Implementation.Update(RegisteredCommandBinder.GetParentWindow(args.Sender, args.Document?.MainForm));

				// Enabled and Visible are taken from the implementation only after Update, so it
				// can compute them for the current document.
				this.RegisteredCommand.Enabled = this.Implementation.Enabled;
				this.RegisteredCommand.Visible = this.Implementation.Visible;
			}
		}
	}
}
