using System.Linq;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
    /// <summary>
    /// Different types of <see cref="GroupItem"/>s
    /// </summary>
    public enum GroupItemType
    {
        /// <summary>
        /// An <see cref="GroupItemImageLink"/>.
        /// </summary>
        ImageLink,

        /// <summary>
        /// Non-clickable <see cref="GroupItemText"/>
        /// </summary>
        DisabledText,

        /// <summary>
        /// A line.
        /// </summary>
        Separator,

        /// <summary>
        /// A clickable line.
        /// </summary>
        ListItem,

        /// <summary>
        /// A clickable button.
        /// </summary>
        /// <remarks>
        /// Currently (2020/10/30), this has the same representations as <see cref="ImageLink"/>.
        /// </remarks>
        ImageButton,

        /// <summary>
        /// Not yet implemented. If it is implemented, the user can add Tags (short text labels, can be colored). An 'X' button can be used to remove the tag from the list.
        /// </summary>
        /// <remarks>
        /// This is used to create filter lists, in which entrly can be toggled on or off.
        /// </remarks>
        TagControl,

        /// <summary>
        /// A command button: shown like <see cref="ImageButton"/>.
        /// </summary>
        CommandButton = ImageButton,
    }


}
