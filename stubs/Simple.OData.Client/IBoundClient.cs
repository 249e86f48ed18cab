// Stand-in for Simple.OData.Client's fluent request (IBoundClient): an entity set with an optional filter
// and row limit, read with FindEntriesAsync.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Simple.OData.Client
{
    public interface IBoundClient<T> where T : class
    {
        IBoundClient<T> Filter(string filter);

        IBoundClient<T> Top(long count);

        Task<IEnumerable<T>> FindEntriesAsync();

        Task<IEnumerable<T>> FindEntriesAsync(CancellationToken cancellationToken);

        Task<IEnumerable<T>> FindEntriesAsync(ODataFeedAnnotations annotations);

        Task<IEnumerable<T>> FindEntriesAsync(ODataFeedAnnotations annotations, CancellationToken cancellationToken);

        /// <summary>Reads the page at annotatedUri (a next-page link).</summary>
        Task<IEnumerable<T>> FindEntriesAsync(Uri annotatedUri, ODataFeedAnnotations annotations);

        Task<IEnumerable<T>> FindEntriesAsync(Uri annotatedUri, ODataFeedAnnotations annotations, CancellationToken cancellationToken);
    }

    internal sealed class BoundClient : IBoundClient<IDictionary<string, object>>
    {
        private readonly ODataClient _client;
        private readonly string _collection;
        private readonly string _filter;
        private readonly long? _top;

        public BoundClient(ODataClient client, string collection, string filter, long? top)
        {
            _client = client;
            _collection = collection;
            _filter = filter;
            _top = top;
        }

        /// <summary>
        /// Simple.OData.Client's fluent calls change and return the same request, but this returns
        /// a new request and leaves the old one as it was, so the result must be kept. A second
        /// Filter replaces the first; Top behaves the same way.
        /// </summary>
        public IBoundClient<IDictionary<string, object>> Filter(string filter)
        {
            return new BoundClient(_client, _collection, filter, _top);
        }

        public IBoundClient<IDictionary<string, object>> Top(long count)
        {
            return new BoundClient(_client, _collection, _filter, count);
        }

        private Uri RequestUri()
        {
            var query = new List<string>();
            if (!string.IsNullOrEmpty(_filter))
                query.Add("$filter=" + Uri.EscapeDataString(_filter));
            if (_top.HasValue)
                query.Add("$top=" + _top.Value.ToString(CultureInfo.InvariantCulture));
            string relative = Uri.EscapeUriString(_collection);
            if (query.Count > 0)
                relative += "?" + string.Join("&", query);
            return _client.Combine(relative);
        }

        public Task<IEnumerable<IDictionary<string, object>>> FindEntriesAsync()
        {
            return FindEntriesAsync((ODataFeedAnnotations)null, CancellationToken.None);
        }

        public Task<IEnumerable<IDictionary<string, object>>> FindEntriesAsync(CancellationToken cancellationToken)
        {
            return FindEntriesAsync((ODataFeedAnnotations)null, cancellationToken);
        }

        public Task<IEnumerable<IDictionary<string, object>>> FindEntriesAsync(ODataFeedAnnotations annotations)
        {
            return FindEntriesAsync(annotations, CancellationToken.None);
        }

        public Task<IEnumerable<IDictionary<string, object>>> FindEntriesAsync(ODataFeedAnnotations annotations, CancellationToken cancellationToken)
        {
            return _client.FindEntriesAsync(RequestUri(), annotations, cancellationToken);
        }

        public Task<IEnumerable<IDictionary<string, object>>> FindEntriesAsync(Uri annotatedUri, ODataFeedAnnotations annotations)
        {
            return FindEntriesAsync(annotatedUri, annotations, CancellationToken.None);
        }

        public Task<IEnumerable<IDictionary<string, object>>> FindEntriesAsync(Uri annotatedUri, ODataFeedAnnotations annotations, CancellationToken cancellationToken)
        {
            return _client.FindEntriesAsync(annotatedUri ?? RequestUri(), annotations, cancellationToken);
        }
    }
}
