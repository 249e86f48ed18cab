using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Mouse.Selektion
{
    /// <summary>
    /// Raised once an edit control has been created.
    /// </summary>
    public delegate void EditControlCreatedHandler(object sender, EditControlCreatedArgs e);
    public interface ISizeSelectionHandler
    {
        WindowlessComponent WindowlessComponent {get; set;}
        /// <summary>
        /// Raised when a drag should start a drag and drop operation.
        /// </summary>
        event MouseEventHandlerF InitiateDragDrop;
        
        /// <summary>
        /// Brachte die Implementierung der beteiligten Komponente dazu, den
        /// Move/Stretch-Vorgang abzubrechen.
        /// </summary>
        void CancelMove();
    

        /// <summary>Die Abmessungen, die derzeit gezeichnet sind.</summary>
        Rectangle CurrentBounds { get; set; }

        /// <summary>
        /// Die eigentlichen, gewünschten Abmessungen (ignotiert zeitweise
        /// Magnetbedingungen)
        /// </summary>
        Rectangle NewBounds { get; }

        /// <summary>Der aktuelle Stretchmodus.</summary>
        SizeMode CurrentMode { get; set; }
        /// <summary>
        /// The area the selection handles are placed around.
        /// </summary>
        Rectangle SelectionBounds { get; set; }

        void DrawFrame(IGraphics g);
        void DrawParentFrame(IGraphics g);
        /// <summary>
        /// Builds the rubber-band outline for the current stretch operation.
        /// </summary>
        IGraphicsPath GetCurrentReversibleFrame(IDrawingFactory df);

        /// <summary>
        /// Wird bei Mausklick aufgerufen
        /// </summary>
        /// <param name="e"></param>
        void HandleMouseDown(MouseEventArgsF e);

        /// <summary>
        /// Wird bei losgelassener Maustaste aufgerufen.
        /// </summary>
        /// <param name="e"></param>
        void HandleMouseUp(MouseEventArgsF e);
        /// <summary>
        /// Moving the mouse while a button is held updates NewBounds and CurrentBounds.
        /// </summary>
        void HandleMouseMove(MouseEventArgsF e);
        void HandleKeyDown(KeyEventArgsF e);
        void HandleShiftStateChanged(KeyEventArgsF e);

        /// <summary>
        /// Klärt, welchen Stretch-Modus man wählt, wenn man auf den
        /// angegebenen Punkt klickt.
        /// </summary>
        /// <param name="point">Der angeklickte Punkt</param>
        /// <returns>Der Groessenanpassungsmodus</returns>
        SizeMode HitTest(Point point);
    }

    /// <summary>
    /// Bit flags, so handles can be combined. Value 64 is not used.
    /// </summary>
    [Flags()]
    public enum SizeMode
    {
        none = 0,
        Move = 1,
        LeftTop = 2,
        MiddleTop = 4,
        RightTop = 8,
        LeftMiddle = 16,
        RightMiddle = 32,
        LeftBottom = 128,
        MiddleBottom = 256,
        RightBottom = 512,
        LineStart =1024,
        LineEnd = 2048,
        Rotate = 4096,


        /// <summary>
        /// Combined masks let a handle test use a single AND, for example (mode &amp; Corners) !=
        /// 0.
        /// </summary>
        Corners = 2 + 8 + 128 + 512, // LeftTop + RightTop + LeftBottom + RightBottom
        Stretching = 4 + 16 + 32 + 256, // MiddleTop + LeftMiddle + RightMiddle + MiddleBottom
        /// <summary>
        /// Handles that change only the width.
        /// </summary>
        XStretching = 16 + 32, // LeftMiddle + RightMiddle,
        /// <summary>
        /// Handles that change only the height.
        /// </summary>
        YStretching = 4 + 256, // MiddleTop + MiddleBottom
    }
}
