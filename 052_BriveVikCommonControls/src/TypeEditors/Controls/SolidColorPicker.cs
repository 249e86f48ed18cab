/*
 * Narrows the brush picker to solid colours. The constructor sets the caption of the transparent
 * button and limits the allowed brush types through a virtual hook. Color reads and writes the
 * picker's Brush as a solid colour.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Common;

namespace BriveVik.Common.Controls.TypeEditors.Controls {
    public class SolidColorPicker: BrushPicker {
        public SolidColorPicker() {
            TransparentButtonText = TypeEditors_Controls_Resources.rbTransparentText;
            AllowedBrushTypes = GetInitialAllowedBrushTypes();
            }
        
        /// <summary>
        /// Called from the constructor. A derived class can override it to allow further brush
        /// types.
        /// </summary>
        virtual protected BrushTypes GetInitialAllowedBrushTypes() {
            return BrushTypes.Solid;
            }

        public override bool ShowEffectsButton {
            get {
                return false;
                }
            }


        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public BriveVik.Drawing.Color Color {
            get{
                // Any brush that is not solid reads as Color.Empty. Setting Color replaces Brush
                // with a new SolidBrush.
                if(this.Brush is BriveVik.Drawing.SolidBrush) {
                    return CommonBrush.GetRepresentativeColor(this.Brush);
                    } 

                return BriveVik.Drawing.Color.Empty;
                }
            set{
                this.Brush = new BriveVik.Drawing.SolidBrush(value);
                }
            }
        } 
    }
