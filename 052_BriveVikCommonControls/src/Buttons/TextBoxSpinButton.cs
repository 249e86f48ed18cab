/*
 * Extends SpinButton to step an integer held in a linked TextBox. After the UpDownClick event is
 * raised, the text is parsed, moved by the increment and clamped to the MinimumValue–MaximumValue
 * range. The result is written back, and a commit is forced if the box implements EditCommit.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using BriveVik.Common.Controls.Buttons.Internal;
using BriveVik.Common.Controls.Textfields;

namespace BriveVik.Common.Controls.Buttons
{
    public class TextBoxSpinButton : SpinButton
    {
        private TextBox _textbox;

        [DefaultValue(100)]
        public int MaximumValue { get; set; } = 100;

        public TextBoxSpinButton()
        {
        }

        protected override Size DefaultSize => new Size(16, 20);

        /// <summary>
        /// The result is never smaller than DefaultSize (16×20); a proposal of 10×40 returns 16×40.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            var width = Math.Max(proposedSize.Width, DefaultSize.Width);
            var height = Math.Max(proposedSize.Height, DefaultSize.Height);
            return new Size(width, height);
        }

        public TextBox TextBox
        {
            get => _textbox;
            set => _textbox = value;
        }

        [DefaultValue(0)]
        public int MinimumValue { get; set; } = 0;

        protected override void OnUpDownClick(int increment)
        {
            base.OnUpDownClick(increment);
            // Without a linked text box, clicks only raise the event.
            if (_textbox == null) return;
            int value = int.MaxValue;
            // Text that is not an integer is left untouched; TryParse overwrites the initial
            // int.MaxValue either way.
            if (!int.TryParse(_textbox.Text, out value)) return;

            value += increment;
            // Max is applied before Min, so Min wins if the two overlap. Text "98" with increment
            // 5 and Max 100 becomes 100.
            value = Math.Min(value, MaximumValue);
            value = Math.Max(value, MinimumValue);
            // After the text is written, a box that implements EditCommit is told to commit; other
            // TextBox types only get the new text.
            _textbox.Text = value.ToString();
            (_textbox as EditCommit)?.ForceCommit();
        }
    }
}
