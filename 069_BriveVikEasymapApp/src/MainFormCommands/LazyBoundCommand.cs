/*
 * Wraps a command that is named only by a type-name string and created by reflection the first
 * time it is needed. Setting CommandFullType creates it, takes its text and triggers an update.
 * Updates and execution hand the inner command an execution context that looks up services in the
 * main form's document first and then in the outer context. After an execution that reports
 * success, an optional message is shown in a message box. A failed creation is remembered, so it
 * is not retried.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Common.UIServices;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using Task=System.Threading.Tasks.Task;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.MainFormCommands
{
    class LazyBoundCommand : MainFormCommand
    {
        private Command _innerCommand;
        /// <summary>
        /// Set after a failed creation so later reads return null instead of trying again.
        /// </summary>
        private bool _inError;

        public LazyBoundCommand(System.ComponentModel.IContainer c) : base(c, null)
        {
        }
        private Command InnerCommand
        {
            get {
                // No type name means no inner command, whatever was created before.
                if(String.IsNullOrEmpty(CommandFullType))
                    return null;
                if(_innerCommand == null && !_inError)
                {
                    try
                    {
                        // Type.GetType returns null for an unknown name, which makes
                        // CreateInstance throw; that failure, a missing parameterless constructor
                        // and a type not derived from Command all end in the catch.
                        Type t = Type.GetType(CommandFullType);
                        _innerCommand = (Command)Activator.CreateInstance(t);
                    }
                    catch(Exception)
                    {
                        TraceHelper.Assert(false);
                        _inError = true;                        
                    }
                }
                return _innerCommand;
            }
        }

        protected override IImage InternalGetIconImage(IconProviderArgs args)
        {
            IIconProvider prov = InnerCommand as IIconProvider;
            if(prov == null)
                return null;
            return prov.GetIcon(args);
        }

        protected override string GetXamlImageContent()
        {
            throw new NotSupportedException();
        }

        private string _CommandFullType;
        [DefaultValue(null)]
        [Localizable(false)]
        public string CommandFullType
        {
            get
            {
                return _CommandFullType;
            }
            set
            {
                _CommandFullType = value;
                // Reading InnerCommand here creates the command right away, so its Text is known
                // as soon as the type name is set; a failed creation leaves the text null.
                if(InnerCommand != null)
                    this.Text = InnerCommand.Text;
                else
                    this.Text = null;
                this.Update(null);
            }
        }
        public string MessageAfterExecution { get; set; }

        internal static IExecutionContext GetDocumentServiceProviderExecutionContext(IExecutionContext ec, EMDocument doc)
        {
            // Internal and static so a context with document services can be built without an
            // instance of this class.
            return new DocumentServiceProviderExecutionContext(ec, doc);
        }

        private IExecutionContext GetInnerExecutionContext(IExecutionContext ec)
        {
            var context = GetDocumentServiceProviderExecutionContext(ec, this.Document);
            return context;
        }

        /// <summary>
        /// Passes the calling window through from the outer context; services come from the
        /// document first and from the outer context only when the document returns null.
        /// </summary>
        class DocumentServiceProviderExecutionContext : IExecutionContext, IServiceProvider
        {
            private IExecutionContext _innerContext;

            public DocumentServiceProviderExecutionContext(IExecutionContext outerExecutionContext, EMDocument doc)
            {
                // Both are required; GetInnerExecutionContext passes this command's Document, so
                // building a context with no document throws.
                if(outerExecutionContext == null)
                    throw new ArgumentNullException("outerExecutionContext");
                if(doc == null)
                    throw new ArgumentNullException(nameof(doc));
                this.Document = doc;
                _innerContext = outerExecutionContext;
            }

            public EMDocument Document { get; private set; }

            public IWindow GetCallingWindow()
            {
                return _innerContext.GetCallingWindow();
            }

            public object GetService(Type serviceType)
            {
                object r = Document?.GetService(serviceType);
                if(r != null)
                    return r;
                // The outer context must also implement IServiceProvider, or this cast throws
                // InvalidCastException.
                return ((IServiceProvider)_innerContext).GetService(serviceType);
            }
        }


        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            // Without a context or a document the base result stands unchanged and the inner
            // command is not created or updated.
            if(updateArgs.ExecutionContext == null || Document == null)
                return;
            if(InnerCommand != null)
            {
                InnerCommand.Update(GetInnerExecutionContext(updateArgs.ExecutionContext));
            }
            // The comparison with true makes a missing inner command count as disabled and hidden.
            this.Enabled = this.Enabled && InnerCommand?.Enabled == true;
            this.Visible = this.Visible && InnerCommand?.Visible == true;
        }

        void ShowMessage(IExecutionContext executionContext)
        {
            // An empty message or missing context shows nothing; the box is titled with this
            // command's text and the parent window may be null.
            if(String.IsNullOrEmpty(this.MessageAfterExecution) || executionContext == null)
                return;
            var mb = executionContext.GetService<IMessageBox>();
            var parent = executionContext.GetService<IWindow>();
            if(mb != null)
                mb.ShowMessageBox(parent, MessageAfterExecution, Text, MBButtons.OK, MBIcon.Information);
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            if(InnerCommand == null)
                return;
            var context = GetInnerExecutionContext(executeArgs.ExecutionContext);
            // The message appears only when the inner command reports success, and it uses the
            // outer context rather than the document one.
            if(await InnerCommand.ExecuteAsyncWithResult(context))
            {
                ShowMessage(executeArgs.ExecutionContext);
            }	
        }

        /// <summary>
        /// Left empty; execution runs through OnExecuteAsync.
        /// </summary>
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
        }
    }
}
