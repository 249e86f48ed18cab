/*
 * A frame on a paper sheet that marks where a report is laid out. It snaps to the sheet's
 * viewport, cannot be moved or resized, and accepts only text elements as children. Its border is
 * drawn as report icons in the corners. When it is selected, a hatch covers the master page except
 * the usable or iteration area and the children. The name of the first sheet it is put on is
 * saved, so afterwards it can be inserted only into a sheet with that name.
 */
namespace BriveVik.Easymap.App.Reporting.WindowlessComponents
{
    using System;
    using System.Threading.Tasks;
    using System.Xml;

    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Interfaces;
    using BriveVik.Common.PropertyGrid;
    using BriveVik.Common.Xml;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Drawing2D;
    using BriveVik.Easymap.Controls.WindowlessComponents;
    using BriveVik.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
    using TextElement = BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement;
    using ControlBehaviour = BriveVik.Common.Interfaces.ControlBehaviour;

    [AuxiliaryComponentAttribute(false)]
    [DefaultResourceClass(typeof(Reports_WindowlessComponents_Resources))]
    public class EMReportWindowlessComponent : EMUserContainer, Common.Graphics.IIconProvider, ICustomPropertyEditing
    {
        #region Fields

        /// <summary>
        /// A single hatch brush shared by all instances, used to mark the unused part of the page
        /// while the frame is selected.
        /// </summary>
        private static Brush s_brReport = null;

        /// <summary>
        /// Called by EditPropertiesAsync. Without a handler, editing does nothing.
        /// </summary>
        public System.EventHandler EditPropertiesHandler = null;

        #endregion Fields

        #region Constructors

        static EMReportWindowlessComponent()
        {
            s_brReport = new HatchBrush(HatchStyle.LightDownwardDiagonal, Color.DarkGreen, Color.Transparent);
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMReportWindowlessComponent));
        }

        /// <summary>
        /// Setting ResizeMode to None together with the fixed SizeMode and MoveMode keeps the frame
        /// tied to the sheet.
        /// </summary>
        public EMReportWindowlessComponent() : base()
        {
            this.Border = new Pen(Color.Black);
            this.Fill = null;
            this.Caption = string.Format("{0} 1", Reports_WindowlessComponents_Resources.Report);

            base.ResizeMode = UserContainerResizeMode.None;
        }

        #endregion Constructors

        #region Properties

        public static Brush ReportIndicatorBrush
        {
            get
            {
                return s_brReport;
            }
        }

        public EMReportComponent Report { get; set; } = null;

        public override ControlBehaviour.SizeMode SizeMode
        {
            get
            {
                return ControlBehaviour.SizeMode.NoSize;
            }
        }

        public override ControlBehaviour.MoveMode MoveMode
        {
            get { return ControlBehaviour.MoveMode.NoMove; }
        }

        public string AllowedContainerName { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Once a sheet name is recorded, only a container with that name passes, and it must also
        /// be a Paper. Example: recorded "A" and a Paper named "B" gives false.
        /// </summary>
        public override bool CanInsertInto(WindowlessContainer container)
        {
            if (this.AllowedContainerName != null && container.Name != this.AllowedContainerName)
            {
                return false;
            }

            return container is Paper;
        }

        public override bool CanInsertObject(object obj)
        {
            return obj is TextElement;
        }

        protected override void OnParentChanged(WindowlessContainer oldParent, WindowlessContainer newParent)
        {
            base.OnParentChanged(oldParent, newParent);
            if (newParent is Paper)
            {
                this.AllowedContainerName = newParent.Name;
                // It covers its page from when it is put there (as BeginDraw keeps it), within the step that puts it; a sheet
                // being read (not yet in its window) has no page size yet, and the frame keeps the place it was read with.
                if (newParent.Control != null)
                    this.Location = newParent.Viewport;
            }
        }

        protected override string GetObjectEditHints()
        {
            return Reports_WindowlessComponents_Resources.StelltEinenReportAufDiesemBlattDarDerAusgedrucktOderExportiertWerdenKann;
        }

        /// <summary>
        /// Hits only a band along the frame's edge, so clicks inside reach the page contents. The
        /// band is 15 times DefaultSize.Width when that is valid, or else 15 converted through the
        /// inverse transform; for example, a width of 0.5 gives a band of 7.5.
        /// </summary>
        public override bool HitTest(HitTestArgs args)
        {
            if (args.Accuracy == HitTestAccuracy.NoSize)
            {
                return base.HitTest(args);
            }
            if (args.IgnoreWindowlessComponent(this))
            {
                return false;
            }

            float width = 15.0f;
            width = args.DefaultSizeValid ? args.DefaultSize.Width * width : this.InverseCompositeTransform.TransformSize(width);

            // Normalizing before shrinking keeps Inflate from acting on a reversed parallelogram.
            ParallelogramF outer = this.Location.Normalized.Inflate(-width);
            return this.Location.Contains(args.Point) && !outer.Contains(args.Point);
        }

        /// <summary>
        /// Uses the report's own icon when there is one, otherwise the generic report icon.
        /// </summary>
        public IImage GetIcon(Common.Graphics.IconProviderArgs args)
        {
            Common.Graphics.IIconProvider reportIconProvider = this.Report;
            if (reportIconProvider != null)
            {
                return reportIconProvider.GetIcon(args);
            }

            return ReportComponent.GetStaticIcon(args);
        }

        /// <summary>
        /// The frame is snapped to the parent's viewport on every draw, so it follows changes to
        /// the page size.
        /// </summary>
        protected override void BeginDraw(PaintArgs e)
        {
            if (this.Parent != null)
            {
                this.Location = ((WindowlessComponent)this.Parent).Viewport;
            }
            base.BeginDraw(e);
        }

        /// <summary>
        /// Lets children draw even during Select and Width passes.
        /// </summary>
        public bool ShowChildsAlways { get; set; } = false;

        /// <summary>
        /// Icons are placed in device pixels: the location is transformed with the current
        /// transform, and then the transform is reset. The icon is 16 pixels at 96 DPI, for example
        /// 24 at 144 DPI. It always goes at the top-left. Frames larger than 50 by 50 also get
        /// icons at the other three corners, inset by 10 from the bottom and right edges.
        /// </summary>
        private void DrawUnselectedState(PaintArgs e)
        {
            if (e.DrawAction == DrawAction.Select || e.DrawAction == DrawAction.Width)
            {
                return;
            }

            ParallelogramF pg = this.Location
                                .Transform(e.Graphics.Transform);

            RectangleF rect = pg.Bounds;

            GraphicsState oldState = e.Graphics.Save();
            e.Graphics.ResetTransform();
            e.Graphics.Clip = e.Graphics.DrawingFactory.CreateRegion();

            Size imageSize = new Size(16, 16).Scale(e.Graphics.DpiX / 96.0f);
            var image = this.GetIcon(new Common.Graphics.IconProviderArgs(imageSize, Color.White, e.Graphics.DrawingFactory));

            if (image == null)
            {
                image = Common.Graphics.XamlImageCache.Instance.GetBitmap("Report", Common.Resources.Report, imageSize, Color.White);
            }

            try
            {
                e.Graphics.DrawImageUnscaled(image, new Point((int)rect.Left + 3, (int)rect.Top + 3));
                if (rect.Width > 50 && rect.Height > 50)
                {
                    // Right bottom
                    Size size = image.Size;
                    int top = (int)(rect.Top + rect.Height - 10 - size.Height);
                    int left = (int)(rect.Left + rect.Width - 10 - size.Width);

                    e.Graphics.DrawImageUnscaled(image, new Point((int)rect.Left + 3, top));
                    e.Graphics.DrawImageUnscaled(image, new Point(left, top));

                    //Right
                    e.Graphics.DrawImageUnscaled(image, new Point(left, (int)rect.Top + 3));
                }
            }
            finally
            {
                // Restoring in finally keeps the reset transform and clip from leaking into later
                // drawing if an icon draw throws.
                e.Graphics.Restore(oldState);
            }
        }

        /// <summary>
        /// Draws the corner icons in place of a border line and does not call the base.
        /// </summary>
        protected override void internalDrawBorder(PaintArgs e)
        {
            this.DrawUnselectedState(e);
        }

        /// <summary>
        /// Children are skipped in Select and Width passes unless ShowChildsAlways is set.
        /// </summary>
        protected override void internalDrawChilds(PaintArgs e)
        {
            bool doNotDrawChilds = (e.DrawAction == DrawAction.Select || e.DrawAction == DrawAction.Width) &&
                                   !this.ShowChildsAlways;
            if (doNotDrawChilds)
            {
                return;
            }

            base.internalDrawChilds(e);
        }

        /// <summary>
        /// Works by clipping rather than computing a shape. The clip starts as the master's page
        /// area, then the iteration area (widened by 1) or the usable area is cut out, and each
        /// child is cut out. The whole rectangle is then filled, so the hatch lands only on what is
        /// left. Nothing is drawn for a missing or invalid report.
        /// </summary>
        private void DrawSelectState(PaintArgs e)
        {
            if (this.Report == null || !this.Report.IsValid())
            {
                return;
            }

            GraphicsState oldState = e.Graphics.Save();

            e.Graphics.ResetClip();
            try
            {
                e.Graphics.ResetTransform();

                ParallelogramF pg = this.Report.Master.Location
                                    .Transform(((WindowlessComponent)this.Report.Master.Parent).CompositeTransform);
                e.Graphics.Clip = pg.ToRgn(e.Graphics.DrawingFactory);

                if (this.Report.IterationController is InseldarstellungIterationController IDController)
                {
                    ParallelogramF insel = IDController.IterationArea.Location
                                        .Transform(((WindowlessComponent)IDController.IterationArea.Parent).CompositeTransform);
                    insel.Normalize();
                    insel = insel.Inflate(1);

                    e.Graphics.ExcludeClip(insel.ToRgn(e.Graphics.DrawingFactory));
                }
                else
                {
                    ParallelogramF utilizedPage = this.Report.Master.UsableArea
                                          .Transform(((WindowlessComponent)this.Report.Master.Parent).CompositeTransform);
                    e.Graphics.ExcludeClip(utilizedPage.ToRgn(e.Graphics.DrawingFactory));
                }

                foreach (WindowlessComponent wc in this.Childs)
                {
                    ParallelogramF wcLocation = wc.Location
                                       .Transform(this.CompositeTransform);
                    e.Graphics.ExcludeClip(wcLocation.ToRgn(e.Graphics.DrawingFactory));
                }

                e.Graphics.FillRectangle(s_brReport, pg.Bounds);
            }
            finally
            {
                e.Graphics.Restore(oldState);
            }
            this.DrawUnselectedState(e);
        }

        /// <summary>
        /// The hatch is drawn before the base selection, so the selection marks are drawn on top of
        /// it.
        /// </summary>
        protected override void internalDrawSelection(PaintArgs e)
        {
            this.DrawSelectState(e);
            base.internalDrawSelection(e);
        }

        protected override void internalDrawSelectionTarget(PaintArgs e)
        {
            this.DrawSelectState(e);
            base.internalDrawSelectionTarget(e);
        }

        /// <summary>
        /// Calls the handler synchronously and returns an already completed task.
        /// </summary>
        public Task EditPropertiesAsync()
        {
            if (this.EditPropertiesHandler != null)
            {
                this.EditPropertiesHandler(this, EventArgs.Empty);
            }

            return Task.CompletedTask;
        }

        [LTPropertyRes("Kurzbeschreibung")]
        [System.ComponentModel.Browsable(false)]
        public string ShortDescription
        {
            get
            {
                var report = this.Report;

                return report?.ShortDescription ?? this.Caption;
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // A file without the attribute keeps the current value.
            this.AllowedContainerName = helper.GetAttribute("AllowedContainerName", this.AllowedContainerName);
            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("AllowedContainerName", this.AllowedContainerName);
            helper.WriteBaseClass(base.WriteXml);
        }

        #endregion Methods
    }
}
