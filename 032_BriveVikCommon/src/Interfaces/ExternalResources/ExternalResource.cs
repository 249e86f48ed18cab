using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using System;

namespace BriveVik.Common.Interfaces.ExternalResources
{
    public class ExternalSoftwareResource : ExternalGenericResource
    {
        public ExternalSoftwareResource(string resourceDescription)
            : base(ExternalResources_Resources.Software, resourceDescription)
        {
        }
    }

    public class ExternalFontResource : ExternalGenericResource, IIconProvider
    {
        static IImage _FontIcon;

        public ExternalFontResource(string resourceDescription)
            : base(ExternalResources_Resources.Schriftart, resourceDescription)
        {
        }

        static string GetDescription(Font f)
        {
            if (f != null)
                return f.Name;
            else
                return "Unbekannte Schriftart";
        }

        public ExternalFontResource(Font f)
            : base(ExternalResources_Resources.Schriftart, GetDescription(f))
        {
        }

        public static Func<IImage> FontIconInitializer { get; set; }

        public static IImage FontIcon
        {
            get
            {
                if (_FontIcon == null && FontIconInitializer != null)
                    _FontIcon = FontIconInitializer.Invoke();
#if DEBUG
                TraceHelper.Assert(_FontIcon != null, false);
#endif
                return _FontIcon;
            }
            set
            {
                _FontIcon = value;
            }
        }

        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            TraceHelper.Assert(FontIcon != null, false);
            return FontIcon;
        }
    }

    public class ExternalInternetResource : ExternalGenericResource
    {
        public ExternalInternetResource()
            : base(ExternalResources_Resources.Internet, ExternalResources_Resources.EsMuessenDatenAusDemInternetVerfuegbarSein)
        {
        }
    }

    public class ExternalRestApiResource : ExternalGenericResource, IIconProvider
    {
        public ExternalRestApiResource(string endPointUrl) : base(ExternalResources_Resources.RestApi, endPointUrl)
        {
        }

        public static IIconProvider IconProvider { get; set; }

        public IImage GetIcon(IconProviderArgs args)
        {
            return IconProvider?.GetIcon(args);
        }
    }

    public class InternetFileResource : ExternalGenericResource, IIconProvider
    {
        public static IIconProvider IconProvider { get; set; }

        public InternetFileResource(string url) : base(ExternalResources_Resources.FileDownload, url)
        {
        }
        public IImage GetIcon(IconProviderArgs args)
        {
            return IconProvider?.GetIcon(args);
        }
    }


}
