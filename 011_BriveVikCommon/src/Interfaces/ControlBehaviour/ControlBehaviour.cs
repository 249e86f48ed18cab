namespace BriveVik.Common.Interfaces.ControlBehaviour
{
    /// <summary>
    /// Controls the movability of a diagram object
    /// </summary>
    public enum MoveMode
    {
        /// <summary>
        /// Fixed (0) is the default, so diagram objects do not move unless set otherwise.
        /// </summary>
        Fixed,
        Moveable,
        Free = Moveable,

        // Further names the callers use for the values above.
        None = Fixed,
        No = Fixed,
        NoMove = Fixed,
        Locked = Fixed,
        IsFixed = Fixed,
        Disabled = Fixed,
        Inactive = Fixed,
        Ignore = Fixed,
        NoChildInteraction = Fixed,
        IsWithMasterComponent = Fixed,
        MoveLocation = Moveable,
        MoveIndependently = Moveable,
        Restricted = Moveable
    }

    /// <summary>
    /// defines the scaling behaviour of the object
    /// </summary>
    public enum ScaleMode
    {
        NotAllowed,
        Isotropic,
        Anisotropic,
        /// <summary>
        /// DontDisplay is 32, apart from the sequential values 0 to 2.
        /// </summary>
        DontDisplay = 32
    }

    /// <summary>
    /// controls the sizeability of the object
    /// </summary>
    public enum SizeMode
    {
        /// <summary>
        /// Fixed (0) is the default, so objects cannot be resized unless set otherwise.
        /// </summary>
        Fixed,
        Sizeable,
        KeepAspectRatio,
        /// <summary>
        /// Not sizable by the user; a proposed location is fitted into the current aspect ratio.
        /// </summary>
        AutoIsotrop,
        Free = Sizeable,
        Concentric = KeepAspectRatio,
        Unsizable = Fixed,

        // Further names the callers use for the values above.
        None = Fixed,
        NoSize = Fixed,
        SizableStretchable = Sizeable,
        Anisotropic = Sizeable,
        ChangeWidth = Sizeable,
        ChangeWidthHeight = Sizeable,
        RTFSizeModes = Sizeable,
        Maximize = Sizeable,
        SizingBox = Sizeable,

        /// <summary>
        /// Line components get their end-point handles in this mode.
        /// </summary>
        Move = Sizeable,
        SizableProportional = KeepAspectRatio,
        Isotropic = KeepAspectRatio,
        KeepRatio = KeepAspectRatio,
        Normal = KeepAspectRatio,
        RestrictNonUniform = KeepAspectRatio,
        AutoSizeMinimum = AutoIsotrop,
        NoChange = Fixed,
        Auto = AutoIsotrop,
        AutoSize = AutoIsotrop,
        UseAvailableSpace = Sizeable,
        FixedSizeExpandable = Sizeable,
        IsFixed = Fixed,
        IsUserSizeable = Sizeable,
        SizeAbsolute = Fixed
    }
}
