/*
 * Defines a print-area component drawn as a dashed blue frame with an icon in its corners. It is
 * hit only on a band along its edge, so clicks inside fall through to components below. The icon
 * is built from a XAML resource and cached in a static field shared by all instances. Its path is
 * prefixed with the caption of the enclosing Paper, and in selection mode it can be moved but not
 * resized.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands.DruckbereichCommands;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse.SelectionMode;
using BriveVik.WindowlessComponents.Special.Predefined;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    [Editor(typeof(EMDruckbereichEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
    [AuxiliaryComponentAttribute(true)]
    [LTHelp("Druckbereich")]
    public class EMDruckbereich : WindowlessComponent, IIconProvider, ISizeModeProperties
    {
        protected override string? GetObjectEditHints()
        {
            return WindowlessComponents_Resources.Description_Druckbereich  ;
        }
        /// <summary>
        /// Registers the type with the LtPropertySpec descriptor provider once, before the first
        /// instance or static member is used.
        /// </summary>
        static EMDruckbereich()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMDruckbereich));
        }

        public EMDruckbereich()
        {
            // A pen width of 0 is passed here, and the frame is dashed.
            Border =new BriveVik.Drawing.Pen(Color.Blue, 0f);
            Border.DashStyle =DashStyle.Dash;
            Caption = string.Format("{0} 1", WindowlessComponents_Resources.Druckbereich);
            Commands.Add(new AufBildschirmausschnittSetzenCommand(this));
            Commands.Add(new AnDruckseiteAnpassenCommand(this));
            
        }
        
        /// <summary>
        /// A bounding-rect hit test uses the base result. Otherwise, only points inside the
        /// location but outside an inner area shrunk by the border width count as hits. Example: a
        /// 100 by 100 area with a border width of 15 leaves a 70 by 70 inner area, so its centre
        /// does not hit and a point 10 units inside the edge does.
        /// </summary>
        public override bool HitTest(HitTestArgs args)
        {
            if (args.Accuracy == HitTestAccuracy.BoundingRect)
            {
                return base.HitTest(args);
            }
            if (args.IgnoreWindowlessComponent(this))
            {
                return false;
            }
            float borderWidth = 15f;
            // The 15-unit band is scaled by the default size width when one is valid. Otherwise it
            // is converted through the inverse composite transform into component coordinates.
            borderWidth = args.DefaultSizeValid ? borderWidth * args.DefaultSize!.Width : InverseCompositeTransform.TransformSize(borderWidth);
            ParallelogramF innerRect = Location.Normalized.Inflate(-borderWidth);
            return Location.Contains(args.Point) && (!innerRect.Contains(args.Point));
        }

        /// <summary>
        /// One cached icon shared by all instances; it is rebuilt when a different size or
        /// background colour is asked for.
        /// </summary>
        private static  Tuple<Size, IImage>? s_Icon;
        private static object? s_IconBackColor;
        public static IImage GetStaticIcon(IconProviderArgs args)
        {
            // Any change in size or background colour rebuilds the icon and replaces the cached
            // one.
            if (s_Icon == null || s_Icon.Item1 != args.Size || !Equals(s_IconBackColor, args.BackColor))
            {
                s_IconBackColor = args.BackColor;
                s_Icon = new Tuple<Size, IImage>(args.Size,
                    IconHelper.GeticonFromXamlDef(typeof(EMDruckbereich).FullName, BriveVik.Easymap.Controls.Properties.Resources.DruckbereichXaml,
                     args.Size,   args.BackColor
                    ));
            }
            return s_Icon.Item2;
        }
        public override string Path
        {
            get
            {
                // With a Paper parent, the path is "paper caption/caption", for example
                // "Page/Print area 1". Without one, it is the caption alone.
                Paper? p= this.FindTypedParent<Paper>();
                if (p == null)
                {
                    return Caption!;
                }
                return  string.Format("{0}/{1}", p.Caption, Caption);
            }
        }
        protected override void internalDrawBorder(PaintArgs e)
        {
            // Print-colour and export drawing skip the frame, so it appears only on screen.
            if (e.DrawAction==DrawAction.PrintFormColors || e.DrawAction==DrawAction.ExportLike) { return; }// alle innerhalb von labelpanels sind jetzt eigene Drukrahmen 
            ParallelogramF paralleloGram = Location.Transform(CompositeTransform);
            RectangleF loc = paralleloGram.Bounds;
            // The transform is reset so that the already transformed parallelogram and the icons
            // are drawn in device pixels. The finally block restores the saved transform even if
            // drawing throws.
            IGraphicsStateEx state = e.Graphics.SaveTransform();
            try
            {
                e.Graphics.ResetTransform();
                e.Graphics.Draw(paralleloGram, Border!);
                // The 16-pixel icon is scaled by DPI over 96, so at 144 DPI it is 24 by 24 pixels.
                // It is placed 3 pixels in from the top-left corner.
                var icn =GetStaticIcon(new IconProviderArgs(new Size(16, 16).Scale(e.Graphics.DpiX/96f), Color.White, WinformsFactory.Default));
                e.Graphics.DrawImageUnscaled(icn, new Point(((int)loc.Left) + 3, ((int)loc.Top) + 3));
                // The other three corner icons are drawn only when the bounds are wider and taller
                // than 50 pixels. Smaller frames show just the top-left icon.
                if (loc.Width > 50f && loc.Height > 50f)
                {
                    Size iconSize = icn.Size;
                    int bottomIconTop = (int)(loc.Top + loc.Height - 3f - iconSize.Height);
                    int rightIconLeft = (int)(loc.Left + loc.Width - 3f - iconSize.Width);
                    e.Graphics.DrawImageUnscaled( icn, new Point(((int)loc.Left) + 3, bottomIconTop));
                    e.Graphics.DrawImageUnscaled( icn, new Point(rightIconLeft, bottomIconTop));
                    e.Graphics.DrawImageUnscaled( icn, new Point(rightIconLeft, ((int)loc.Top) + 3));
                }
            }
            finally
            {
                e.Graphics.RestoreTransform(state);
            }                   
        }

        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            return GetStaticIcon(args);
        }

		BriveVik.WindowlessComponents.Special.Mouse.SelectionMode.SizeModeProperties ISizeModeProperties.GetSizeModeProperties()
		{
            // Only translation is offered in selection mode, so the print area can be moved but
            // not resized with the mouse.
            return BriveVik.WindowlessComponents.Special.Mouse.SelectionMode.SizeModeProperties.TranslateOnly;
		}
	}
}
