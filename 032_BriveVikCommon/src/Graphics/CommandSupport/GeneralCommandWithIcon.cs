/*
 * A command that also hands out icons by forwarding each GetIcon request to a separately assigned
 * IconProvider; the constructors pass their arguments to GeneralCommand unchanged.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.CommandSupport
{
    public class GeneralCommandWithIcon : GeneralCommand, IIconProvider
    {
        #region creators
        public GeneralCommandWithIcon()
        { }

        public GeneralCommandWithIcon(IComponent component)
            : base(component)
        { }

        public GeneralCommandWithIcon(string Name, string Text)
            : base(Name, Text)
        { }

        public GeneralCommandWithIcon(string Name, string Text, GeneralCommandEventHandler OnClick)
            : base(Name, Text, OnClick)
        { }

        public GeneralCommandWithIcon(string text, GeneralCommandEventHandler OnClick)
            : base(text, OnClick)
        { }

        public GeneralCommandWithIcon(string Name, string Text, bool bSupportsMultiselect,
            GeneralCommandEventHandler OnClick)
            : base(Name, Text, bSupportsMultiselect, OnClick)
        { }
        #endregion creators

        #region properties
        /// <summary>
        /// Hidden from designer serialization, so the provider has to be assigned in code; while it
        /// is null, GetIcon returns null.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IIconProvider IconProvider { get; set; }

        #endregion

        #region implementation of IIconProvider
        public virtual IImage GetIcon(IconProviderArgs args)
        {
            // A command that is being disposed yields no icon, even if a provider is set.
            if (IsDisposing)
                return null;

            // Null when no provider is assigned; otherwise whatever the provider returns.
            return IconProvider?.GetIcon(args);
        }
        #endregion implementation of IIconProvider
    }
}
