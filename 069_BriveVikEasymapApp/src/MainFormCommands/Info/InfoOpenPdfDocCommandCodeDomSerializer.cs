/*
 * Info-menu command that opens a file relative to the application's startup directory with the
 * shell's default handler, paired with a designer serializer that preserves its Filename property.
 * Setting Filename triggers an update, in which OnUpdate disables the command while no filename is
 * set and, when no caption exists yet, derives one from the filename. Text is redeclared as a
 * browsable property so a designer can override that caption, and it is serialized only when it is
 * not empty.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Design;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Info
{
    [CommandOrdinal(2000), Category("Info\\InfoDocs")]
    [DesignerSerializer(typeof(InfoOpenPdfDocCommandCodeDomSerializer), typeof(CodeDomSerializer))]
    class InfoOpenPdfDocCommand : MainFormCommand
    {
        string _Filename;

        /// <summary>
        /// The null caption pairs with the Text == null test in OnUpdate, which fills in the
        /// caption only while Text is still null.
        /// </summary>
        public InfoOpenPdfDocCommand(System.ComponentModel.IContainer c):base(c, null)
        {
        }

        protected override string GetXamlImageContent()
        {
            return Resources.PDF;
        }
        protected string GetDefaultFilename()
        {
            return null;
        }
        public string Filename
        {
            get
            {
                return _Filename;
            }
            set
            {
                _Filename = value;
                this.Update(null);
            }
        }
        /// <summary>
        /// Filename is written by the designer only when it differs from GetDefaultFilename, which
        /// returns null, so any non-null value, including an empty string, is serialized.
        /// </summary>
        private bool ShouldSerializeFilename()
        {
            return Filename != GetDefaultFilename();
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

            if (string.IsNullOrEmpty(Filename))
                this.Enabled = false;
            // Once derived, the caption is not replaced when Filename changes later, because Text
            // is no longer null; "docs\guide.pdf" yields "guide", and that caption stays.
            if (Text == null && Filename != null)
                Text = System.IO.Path.GetFileNameWithoutExtension(Filename);
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            // A rooted Filename replaces the startup path in Path.Combine, and a null Filename
            // makes Combine throw before the try block is entered.
            string anwendungspfad = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, Filename);
            try
            {
                System.Diagnostics.Process.Start(anwendungspfad);
            }
            catch (System.Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.DisplayError(commandExecuteArgs.GetParentIWindow(), ex, anwendungspfad, true);
            }
        }
    }

    class InfoOpenPdfDocCommandCodeDomSerializer : ResourceStringPreservingCodeDomSerializer
    {
        protected override string GetPreservedResourceName()
        {
            return "Filename";
        }
        protected override Type GetSerializedType()
        {
            return typeof(InfoOpenPdfDocCommand);
        }
        protected override void AfterSetObjectValue(object obj, string resourceType, string resourceProperty)
        {
            base.AfterSetObjectValue(obj, resourceType, resourceProperty);

            InfoOpenPdfDocCommand c = obj as InfoOpenPdfDocCommand;
        }
        private void OnXamlDefChangedDesignMode(object sender, System.EventArgs e)
        {
            InfoOpenPdfDocCommand c = sender as InfoOpenPdfDocCommand;
        }
    }
}
