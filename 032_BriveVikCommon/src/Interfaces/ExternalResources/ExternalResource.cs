/*
 * Two resource kinds, a REST endpoint and a downloadable file, pass their kind and URL to the
 * shared base and answer icon requests through a static provider. Each class has its own provider
 * property, which is set once for all of its instances. While that property is null, GetIcon
 * returns null.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using System;

namespace BriveVik.Common.Interfaces.ExternalResources
{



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
