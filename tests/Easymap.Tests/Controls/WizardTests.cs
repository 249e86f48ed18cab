using BriveVik.Common.Controls.Wizard;
using Xunit;

namespace Easymap.Tests.Controls
{
    public class WizardTests
    {
        [Fact]
        public void WizardGoesNextAndBackAndAPageCanRefuseToGoOn()
        {
            using (var dialog = new WizardDialog())
            {
                var first = new WizardPage();
                var second = new WizardPage();
                var third = new WizardPage();
                bool refuse = true;
                second.ValidatingPage += (s, e) => e.Cancel = refuse;
                dialog.AddPage(first);
                dialog.AddPage(second);
                dialog.AddPage(third);
                dialog.Show();

                Assert.Same(first, dialog.ActivePage);
                dialog.NextButton.PerformClick();
                Assert.Same(second, dialog.ActivePage);

                dialog.NextButton.PerformClick();
                Assert.Same(second, dialog.ActivePage);

                refuse = false;
                dialog.NextButton.PerformClick();
                Assert.Same(third, dialog.ActivePage);

                Assert.True(dialog.GoBack());
                Assert.Same(second, dialog.ActivePage);
                dialog.Close();
            }
        }

        [Fact]
        public void AWizardWithATallPageStaysOnTheScreen()
        {
            using (var dialog = new WizardDialog())
            {
                dialog.AddPage(new WizardPage { MinimumSize = new System.Drawing.Size(600, 3000) });
                dialog.ResizeToPreferredSize();
                Assert.InRange(dialog.Height, 1, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height);
            }
        }
    }
}
