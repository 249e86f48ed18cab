/*
 * Info-menu command that passes its URL to the shell so the system's default handler opens it,
 * together with a designer serializer that preserves the URL property. Setting URL triggers an
 * update, in which the command is disabled while the URL is empty and, if no caption has been set,
 * the URL itself becomes the caption. Text is exposed as a browsable property that a designer can
 * override, and it is serialized only when it is not empty.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using BriveVik.Common.Controls.Design;

namespace BriveVik.Easymap.App.MainFormCommands.Info
{
    [CommandOrdinal(2001), Category("Info\\InfoWebDocs")]
    [DesignerSerializer(typeof(InfoOpenWebsiteCommandCodeDomSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
    class InfoOpenWebsiteCommand : MainFormCommand
    {
        string _Url;

        public InfoOpenWebsiteCommand(System.ComponentModel.IContainer c) : base(c, null)
        {
        }

        protected override string GetXamlImageContent()
        {
            return Resources.Internet;
        }
        /// <summary>
        /// URL der Website.
        /// </summary>
        [DefaultValue("")]
        public string URL
        {
            get
            {
                return _Url;
            }
            set
            {
                _Url = value;
                this.Update(null);
            }
        }

        /// <summary>
        /// Möglichkeit zum Überschreiben des Anzeigetextes.
        /// </summary>
        [Browsable(true)]
        public string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        private bool ShouldSerializeText()
        {
            return !string.IsNullOrEmpty(Text);
        }
        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            if (string.IsNullOrEmpty(URL))
                this.Enabled = false;
            // The caption falls back to the full URL text, unlike the file and folder commands,
            // which strip the path and extension; a caption set once is kept on later URL changes
            // because Text is then non-null.
            if (Text == null && URL != null)
                Text = URL;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            try
            {
                // The URL is handed to the shell unchanged, without any check of its form, and any
                // exception is shown to the user through TraceHelper instead of leaving the
                // command.
                System.Diagnostics.Process.Start(URL);
            }
            catch (Exception ex)
            {
                // Unlike the folder and file commands, this error display receives only the
                // exception and no target string.
                BriveVik.Common.Logging.TraceHelper.DisplayError(commandExecuteArgs.GetParentIWindow(), ex, true);
            }
        }
    }

    class InfoOpenWebsiteCommandCodeDomSerializer : ResourceStringPreservingCodeDomSerializer
    {
        protected override string GetPreservedResourceName()
        {
            return "URL";
        }
        protected override Type GetSerializedType()
        {
            return typeof(InfoOpenWebsiteCommand);
        }
        protected override void AfterSetObjectValue(object obj, string resourceType, string resourceProperty)
        {
            base.AfterSetObjectValue(obj, resourceType, resourceProperty);

            InfoOpenWebsiteCommand c = obj as InfoOpenWebsiteCommand;
        }
        private void OnXamlDefChangedDesignMode(object sender, System.EventArgs e)
        {
            InfoOpenWebsiteCommand c = sender as InfoOpenWebsiteCommand;
        }
    }
}
