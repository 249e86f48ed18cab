/*
 * Insert command bound to one element factory: executing it switches the main form's active page
 * into insert mode for that factory and shows a status-bar hint asking the user to click on the
 * sheet. The factory also supplies the icon, when it is an icon provider, and a Name suffix taken
 * from its inner type. The caption is built from ObjectCategory and ObjectCaption, and the command
 * is disabled while no factory is set.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Factories;
using BriveVik.BrinoVik;
using BriveVik.Services;
using BriveVik.WindowlessComponents.Special;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Insert
{
    class InsertObjectCommand : MainFormCommand
    {
        BriveVik.WindowlessComponents.Special.Special.ElementFactory _ElementFactory;

        public InsertObjectCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.InsertMapCommand)
        {
        }

        protected override BriveVik.Drawing.IImage InternalGetIconImage(IconProviderArgs args)
        {
            if (ElementFactory == null)
                return null;

            var ip = ElementFactory as IIconProvider;

            if (ip == null)
                return null;

            return ip.GetIcon(args);
        }

        public BriveVik.WindowlessComponents.Special.Special.ElementFactory ElementFactory
        {
            get
            {
                return _ElementFactory;
            }
            set
            {
                _ElementFactory = value;
                var tt = _ElementFactory?.GetInnerType();
                if (tt != null)
                {
                    // A factory whose inner type is named Arrow gives the name
                    // "InsertObjectCommand_Arrow"; a null factory or a null inner type falls back
                    // to plain "InsertObjectCommand".
                    this.Name = "InsertObjectCommand_" + tt.Name;
                }
                else
                    this.Name = "InsertObjectCommand";
            }
        }

        public string ObjectCategory { get; set; }

        public string ObjectCaption { get; set; }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            // The &= keeps any disabling already done by base.OnUpdate and only adds the
            // requirement that a factory is set.
            this.Enabled &= ElementFactory != null;

            if (string.IsNullOrEmpty(ObjectCategory))
            {
                this.Text = ObjectCaption;
            }
            else if (!string.IsNullOrEmpty(ObjectCaption))
            {
                // With category "Shapes" and caption "Arrow" the text becomes "Shapes\Arrow"; a
                // category without a caption hits the assertion and falls back to a fixed text.
                this.Text = ObjectCategory + @"\" + ObjectCaption;
            }
            else
            {
                TraceHelper.Assert(false);
                this.Text = "Objekt einfügen";
            }
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            if (ElementFactory == null || MainForm == null)
                return;
            // A factory that also implements IEMDocumentProperty is given the current Document
            // before the page switches to insert mode, which ties it to the document active at
            // execution time.
            if (ElementFactory is IEMDocumentProperty documentProperty)
                documentProperty.Document = Document;
            var mapView = MainForm.ActivePage;
            mapView.SwitchToInsertObject(ElementFactory);
            Telemetry.LogAction("MainForm.InsertObject_" + ElementFactory.GetType().Name);
            MainForm.StatusBar?.SetText(MainForm_Resources.KlickenSieInDasBlattUmDasObjektEinzufuegen);
        }
    }
}
