using System;
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Classify.WinForms.UI
{
    /// <summary>
    /// Base of the commands of the classification editors (EditCtrl, StetigeFarbKlassifizierung).
    /// The text comes from <see cref="CommandText"/>, the icon from the XAML of
    /// <see cref="XamlCommand.GetXamlImageContent"/>; Update computes Visible and Enabled through
    /// <see cref="CalcVisible"/> and <see cref="CalcEnabled"/>, and running the command calls
    /// <see cref="OnExecuteAsync(IExecutionContext)"/>.
    /// </summary>
    public class ClassifyUICommand : XamlCommand
    {
        public ClassifyUICommand()
        {
            // The command draws its own icon from the XAML content.
            IconProvider = this;
        }

        public ClassifyUICommand(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }

        /// <summary>
        /// Anzeigetext des Kommandos.
        /// </summary>
        protected virtual string CommandText
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Without an explicitly set text the command shows <see cref="CommandText"/>.
        /// </summary>
        public override string Text
        {
            get
            {
                string text = base.Text;
                if (string.IsNullOrEmpty(text))
                    return CommandText;
                return text;
            }
            set { base.Text = value; }
        }

        #region Update

        protected virtual bool CalcVisible()
        {
            return true;
        }

        protected virtual bool CalcEnabled()
        {
            return true;
        }

        /// <summary>
        /// A hidden command is always disabled.
        /// </summary>
        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            Visible = CalcVisible();
            Enabled = Visible && CalcEnabled();
        }

        #endregion

        #region Execute

        /// <summary>
        /// Pending cell edits of the class list are committed first, so the command works on the
        /// values as shown.
        /// </summary>
        protected sealed override Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            var editCtrlCommand = this as EditCtrlCommands.EditCtrlCommand;
            if (editCtrlCommand?.EditCtrl != null)
                editCtrlCommand.EditCtrl.BeforeExecCommand();

            return OnExecuteAsync(executeArgs.ExecutionContext);
        }

        protected virtual Task OnExecuteAsync(IExecutionContext executionContext)
        {
            return Task.CompletedTask;
        }

        #endregion
    }
}
