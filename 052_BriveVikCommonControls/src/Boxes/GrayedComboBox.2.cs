using System;
using System.ComponentModel;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Veraltet (Durch die allgemeinere ImageComboBox ersetzt)
    /// </summary>
    [Obsolete("ImageComboBox verwenden und ItemEnabledRequested-Event behandeln")]
    public partial class GrayedComboBox : ImageComboBox 
    {
        #region Konstruktor
        /// <summary>
        /// Initialisierung des Grafiksets liegt in der Verantwortung des Entwicklers
        /// </summary>
        public GrayedComboBox()
            : base()
        {
            ItemEnabledRequested += new RequestItemEnabledDelegate(GrayedComboBox_ItemEnabledRequested);
        }

        /// <summary>
        /// Without a GetGrayedState callback every item is enabled; otherwise an item is enabled
        /// exactly when the callback returns false.
        /// </summary>
        void GrayedComboBox_ItemEnabledRequested(object sender, object item, out bool enabled)
        {
            // Welche Methode Item auch immer enthält: 
            // Enabled ist genau dann false, wenn GetGrayedState true liefert und zulässig ist
            enabled = ((null == this.getGrayedState) || (false == getGrayedState(item)));
        }
        #endregion
        #region Eigenschaften
        /// <summary>
        /// Wird von Designern benutzt um eine Methode zu finden, welche für jedes Item ihres ListItem-Containers 
        /// angibt ob es Grau angezeigt werden soll.
        /// </summary>
        /// <seealso cref="GetGrayedStateDelegate"/>
        [Description("Called when drawing items. Determines if the item is to be drawn grayed.")]
        public GetGrayedStateDelegate GetGrayedState
        {
            // Write-only; assigning null disables greying, so all items are drawn enabled again.
            set
            {
                this.getGrayedState = value;
            }
        }

        #endregion
    }
}
