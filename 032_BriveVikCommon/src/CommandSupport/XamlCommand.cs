/*
 * Commands whose icon is drawn from XAML markup that a subclass supplies through
 * GetXamlImageContent. GetIcon wraps InternalGetIconImage. That method gets a cache key for the
 * markup and renders a bitmap of the requested size and back colour through the shared
 * XamlImageCache. When there is no markup, it falls back to the IconProvider property. The key is
 * computed once and kept in _XamlImageKey until ResetXamlImageKey clears it.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using System;
using System.ComponentModel;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Common.CommandSupport
{
    public class XamlCommand : Command, IIconProvider
    {
        private string _XamlImageKey;

        public XamlCommand()
        {
            ShouldSerializeProperties = false;
        }
        public XamlCommand(IComponent component)
            : base(component)
        {
            ShouldSerializeProperties = false;
        }
        public XamlCommand(string Name, string Text)
            : base(Name, Text)
        {
            ShouldSerializeProperties = false;
        }
        public XamlCommand(string Name, string Text, bool bSupportsMultiselect)
            : base(Name, Text, bSupportsMultiselect)
        {
            ShouldSerializeProperties = false;
        }
        public XamlCommand(string Text)
            : this((string)null, Text)
        {
            ShouldSerializeProperties = false;
        }
        public XamlCommand(System.ComponentModel.IContainer c, string Text)
            : this(Text)
        {
            if (c != null)
            {
                c.Add(this);
            }
            ShouldSerializeProperties = false;
            // Only this constructor points the provider at the command itself.
            // InternalGetIconImage skips a provider equal to this, so such a command without
            // markup returns null instead of calling back into its own GetIcon.
            IconProvider = this;
        }
        #region XAML
        protected virtual string GetXamlImageContent()
        {
            return null;
        }
        public string XamlImageContent
        {
            get
            {
                return GetXamlImageContent();
            }
        }
        protected virtual string GetXamlImageKey()
        {
            { 
                // The key is cached after the first non-empty result. A subclass whose markup
                // changes must call ResetXamlImageKey, or the old key keeps being used for the
                // bitmap lookup.
                if (string.IsNullOrEmpty(_XamlImageKey))
                {
                    _XamlImageKey = XamlImageCache.GetXamlImageKey(GetXamlImageContent());
                }
                return _XamlImageKey;
            }
        }
        protected void ResetXamlImageKey()
        {
            _XamlImageKey = null;
        }
        #endregion
        #region Image infrastructure
        protected virtual BriveVik.Drawing.IImage InternalGetIconImage(IconProviderArgs args)
        {
            string _XamlImageKey = GetXamlImageKey();
            string xaml = GetXamlImageContent();
            if (xaml == null)
            {
                if (IconProvider != null && IconProvider != this)
                {
                    return IconProvider?.GetIcon(args);
                }
                return null;
            }
            IBitmap img = XamlImageCache.Instance.GetBitmap(_XamlImageKey, xaml, args.Size, args.BackColor);
            return img;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IIconProvider IconProvider { get; set; }
        public IImage GetIcon(IconProviderArgs args)
        {
            try
            {
                return InternalGetIconImage(args);
            }
            catch (Exception exc)
            {
                // In design mode failures are dropped silently, and at run time they are traced
                // and reported. Either way the caller gets no icon rather than an exception.
                if (DesignMode)
                {
                    return null;
                }
                TraceHelper.TraceAndReportError(exc);
                return null;
            }
        }

        #endregion
    }
}
