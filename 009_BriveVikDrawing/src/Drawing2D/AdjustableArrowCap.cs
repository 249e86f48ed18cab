using System;

namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Represents a custom line cap (stroke ending) that is based on lines.  The line cap is called
    /// adjustable because the the height and width can be adjusted according to the width of the
    ///  Pen
    ///  that draws it.  The width of the line cap is defined as the width of the base of the cap at its widest part.
    ///  
    ///  You must first construct an AdjustableArrowCap and then assign it to the CustomEndCap property of a  Pen
    ///  before you use the Pen to draw a line.
    /// </summary>
    public sealed class AdjustableArrowCap : CustomLineCap
    {
        /// <summary>
        /// Initializes a new instance of the System.Drawing.Drawing2D.AdjustableArrowCap
        /// class with the specified width and height. The filled property of the inner GraphicsPath created with
        /// the object is set to true.
        /// </summary>
        /// <param name="width">The System.Single value for the width of the adjustable line cap.</param>
        /// <param name="height">The System.Single value for the height of the adjustable line cap.</param>
        public AdjustableArrowCap(float width, float height)
            : this(width, height, true)
        {
        }
        /// <summary>
        /// Initializes a new instance of the System.Drawing.Drawing2D.AdjustableArrowCap
        /// class with the specified width, height, and fill property.
        /// </summary>
        /// <param name="width">The System.Single value for the width of the adjustable line cap.</param>
        /// <param name="height">The System.Single value for the height of the adjustable line cap.</param>
        /// <param name="isFilled">true if the line cap is filled; otherwise, false.</param>
        public AdjustableArrowCap(float width, float height, bool isFilled)
        {
            // Width and Height are stored exactly as given, with no range check, and the setters
            // below accept any value as well.
            Width = width;
            Height = height;
            Filled = isFilled;
            // Records this cap's kind in the inherited clctype field. Clone goes through this
            // constructor, so every copy carries the same tag.
            clctype = CustomLineCapType.AdjustableArrowCap;

        }


        /// <summary>
        /// Gets or sets the height of an adjustable line cap.
        /// </summary>
        /// <returns>A System.Single value that specifies the height of an adjustable line cap.
        /// This property returns the height of the triangle that forms the base of the adjustable line cap.
        /// This property can be set to any value without restriction. </returns>
        public float Height
        {
            get;set;
        }
        /// <summary>
        /// Gets or sets the width of an adjustable line cap.
        /// </summary>
        /// <returns>A System.Single value that represents the width of the adjustable line cap.
        /// This is the width of the base of the adjustable line cap.</returns>
        public float Width
        {
            get;set;
        }
        /// <summary>
        /// Gets a System.Single value that represents the percentage of the height of the adjustable arrow line cap that is inset.
        /// </summary>
        public float MiddleInset
        {
            // There is no constructor parameter for this, so it starts at 0 until it is assigned.
            get;set;
        }
        /// <summary>
        /// Gets an System.Boolean value that indicates whether an adjustable arrow line cap is filled.
        /// </summary>
        /// <returns>true if the line cap is filled; otherwise, false.
        /// The default filled state of an AdjustableArrowCap is set in the constructor.</returns>
        public bool Filled
        {
            get;set;
        }

        /// <summary>
        /// Creates an exact copy of this System.Drawing.Drawing2D.AdjustableArrowCap.
        /// </summary>
        /// <returns>The System.Drawing.Drawing2D.AdjustableArrowCap this method creates, cast as an System.Object
        /// object.</returns>
        public override object Clone()
        {
            // Only Width, Height, Filled and MiddleInset are carried over to the new cap.
            AdjustableArrowCap customLineCap =
                new AdjustableArrowCap(Width, Height, Filled);
            // MiddleInset has to be copied separately because the constructor does not take it.
            // Without this line the clone's inset would reset to 0.
            customLineCap.MiddleInset = MiddleInset;
            return customLineCap;
        }

    }
}
