namespace BriveVik.WindowlessComponents.Special.Predefined
{
    public enum GridCellAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Fill = 3,
        /// <summary>
        /// 255 stays well away from the explicit alignments.
        /// </summary>
        Auto = 255,
        // Other names the callers use for the values above.
        Justify = Fill
    }

    /// <summary>
    /// AlignLeft and AlignRight are the values 2 and 4, which leave room for flag-style values.
    /// </summary>
    public enum HeaderSizeMode
    {
        CenterBelowHeader = 0,
        EnlargeToHeaderWidth = 1,
        AlignLeft = 2,
        AlignRight = 4,
        /// <summary>
        /// The header keeps the size of its content and stands at the left, like AlignLeft.
        /// </summary>
        Content = 8
    }

    public delegate PaintPartialResults PerformPaintPartialDelegate(PaintArgs e);

    public enum ResizeBehaviours
    {
        FitViewport = 0,
        ScaleVieport = 1,
        LeaveViewport = 2,

        // Other names the callers use for the values above.
        Auto = FitViewport,
        AlignToParent = FitViewport,
        MaintainProportions = ScaleVieport,
        Clip = LeaveViewport
    }

    /// <summary>
    /// ChangeLocation keeps the viewport and changes what is shown. ChangeViewport changes the
    /// viewport size instead.
    /// </summary>
    public enum ScaleChangeMode
    {
        ChangeLocation = 0,
        ChangeViewport = 1
    }

    public enum UserContainerResizeMode
    {
        NoChildResizeTopLeftAnchor = 0,
        NoChildResizeTopCenteredAnchor = 1,
        [System.ComponentModel.Description("Der Container führt selbst überhaupt keine Transformation durch und bildet immer nur einen Teil des Parents ab.")]
        UseParentPartialArea = 2,
        /// <summary>
        /// The value 64 is far from the other modes.
        /// </summary>
        ChildResizeProportional = 64,

        // Other names the callers use for the values above.
        None = NoChildResizeTopLeftAnchor,
        DoNotResize = UseParentPartialArea,
        LayerAllowed = UseParentPartialArea,
        HorizontalResize = ChildResizeProportional,
        VerticalResize = ChildResizeProportional
    }
}
