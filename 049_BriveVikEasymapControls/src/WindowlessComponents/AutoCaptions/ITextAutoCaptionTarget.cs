/*
 * Source of automatic caption text and a type caption. The change handler is a settable delegate
 * property, not an event.
 */
using System;

namespace BriveVik.Easymap.Controls.WindowlessComponents.AutoCaptions
{
    /// <summary>
    /// Ziel einer automatischen Beschriftung.
    /// </summary>
    public interface ITextAutoCaptionTarget
    {
        string AutoCaptionSrcText { get; }

        string TypeCaption { get; }

        EventHandler AutoCaptionSrcChanged { get; set; }
    }
}
