/*
 * Lets any command report an icon: the extension asks the command's own icon provider when it
 * implements one and otherwise returns null, while the multi-command borrows its icon from its
 * first contained command.
 */
using System.Linq;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;

namespace BriveVik.Common.CommandSupport
{
    public static class CommandGraphicsExtensions
    {
        public static IImage GetIcon(this ICommand c, IconProviderArgs e)
        {
            IIconProvider iic = c as IIconProvider;
            if (iic == null)
            {
                return null;
            }
            return iic.GetIcon(e);
        }
    }
    public class MultiCommandWithIcon : MultiCommand, IIconProvider
    {
        public IImage GetIcon(IconProviderArgs args) {
            // Only the first command is asked, and an empty list gives no icon.
            ICommand theone = Commands.FirstOrDefault();
            if (theone == null)
            {
                return null;
            }
            return theone.GetIcon(args);
        }
    }
}
