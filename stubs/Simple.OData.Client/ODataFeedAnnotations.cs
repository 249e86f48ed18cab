// Stand-in for Simple.OData.Client's ODataFeedAnnotations: what a page of results says about the rest.
using System;

namespace Simple.OData.Client
{
    public class ODataFeedAnnotations
    {
        /// <summary>Address of the next page; null on the last page.</summary>
        public Uri NextPageLink { get; set; }

        /// <summary>Total count when the service sent one.</summary>
        public long? Count { get; set; }
    }
}
