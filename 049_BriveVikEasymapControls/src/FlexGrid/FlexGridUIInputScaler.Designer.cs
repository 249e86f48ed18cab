namespace BriveVik.Easymap.Controls.FlexGrid
{
    using System.ComponentModel;
    using C1.Win.C1FlexGrid;
    using BriveVik.Common;
    using BriveVik.Common.Controls.HighDPI;

    [ToolboxItem(false)]
    public class FlexGridUIInputScaler : Component
    {
        #region Constructors (2)

        public FlexGridUIInputScaler()
        {
            this.InitializeComponent();
            UIInputSettings.Instance.UIInputModeChanged += new UIInputModeChangedEventHandler(UIInputModeChanged);
        }

        public FlexGridUIInputScaler(IContainer container)
        {
            container.Add(this);

            this.InitializeComponent();
            UIInputSettings.Instance.UIInputModeChanged += new UIInputModeChangedEventHandler(UIInputModeChanged);
        }

        #endregion Constructors

        #region Properties (1)

        public C1FlexGrid FlexGrid
        {
            get { return this.m_flexGrid; }
            set
            {
                this.m_flexGrid = value;
                this.ApplyDeferred(UIInputModes.Untouched, UIInputSettings.Instance.CurrentUIInputMode);
            }
        }

        #endregion Properties

        #region Methods (3)

        // Private Methods (3)

        private void Apply(UIInputModes oldMode, UIInputModes newMode)
        {
            if (this.FlexGrid == null) 
                return;
            if (oldMode == newMode)
                return;

            if (oldMode == UIInputModes.Untouched && newMode == UIInputModes.Touch)
                this.FlexGrid.Rows.DefaultSize = this.FlexGrid.Rows.DefaultSize + UIInputSettings.ExtraItemHeight;
            else if (oldMode == UIInputModes.Touch && newMode == UIInputModes.Untouched &&
                     this.FlexGrid.Rows.DefaultSize > 16)
                this.FlexGrid.Rows.DefaultSize = this.FlexGrid.Rows.DefaultSize - UIInputSettings.ExtraItemHeight;
        }

        private void ApplyDeferred(UIInputModes oldMode, UIInputModes newMode)
        {
            Deferrer.EnqueueDeferredAction(() => this.Apply(oldMode, newMode));
        }

        private void UIInputModeChanged(object sender, UIInputModeChangedEventArgs e)
        {
            this.ApplyDeferred(e.OldMode, e.NewMode);
        }

        #endregion Methods

        #region Felder

        private C1.Win.C1FlexGrid.C1FlexGrid m_flexGrid;

        private IContainer components;

        #endregion

        protected override void Dispose(bool disposing)
        {
            UIInputSettings.Instance.UIInputModeChanged -= new UIInputModeChangedEventHandler(this.UIInputModeChanged);
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
