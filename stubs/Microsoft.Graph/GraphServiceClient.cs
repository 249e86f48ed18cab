// Stand-in for Microsoft.Graph (SDK v4): the client and the request builders the cloud file provider
// calls (me/drive/root, shares/{id}/driveItem, an item, its children and its content). Requests are
// served by LocalDrive from a local folder, not sent to the Graph service.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public class GraphServiceClient
    {
        public GraphServiceClient(IAuthenticationProvider authenticationProvider)
        {
            AuthenticationProvider = authenticationProvider;
            // Every client builds its own LocalDrive, which creates the root folder on disk if it
            // is missing; the real constructor does no file I/O.
            Drive = new LocalDrive(LocalDrive.DefaultRootFolder);
        }

        public IAuthenticationProvider AuthenticationProvider { get; }

        internal LocalDrive Drive { get; }

        public IUserRequestBuilder Me => new UserRequestBuilder(this);

        public ISharesCollectionRequestBuilder Shares => new SharesCollectionRequestBuilder(this);

        /// <summary>
        /// Lets the authentication provider see a request, as the real client does before sending it.
        /// </summary>
        internal Task AuthenticateAsync(string url)
        {
            if (AuthenticationProvider == null) return Task.FromResult(0);
            // The request is built from the drive-relative path, not from a Graph URL, so a
            // provider that reads RequestUri sees a relative URI, or null for the root, whose path
            // is empty.
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                return AuthenticationProvider.AuthenticateRequestAsync(request);
            }
        }
    }

    public interface IUserRequestBuilder
    {
        IDriveRequestBuilder Drive { get; }
    }

    public interface IDriveRequestBuilder
    {
        IDriveItemRequestBuilder Root { get; }
    }

    public interface ISharesCollectionRequestBuilder
    {
        ISharedDriveItemRequestBuilder this[string id] { get; }
    }

    public interface ISharedDriveItemRequestBuilder
    {
        IDriveItemRequestBuilder DriveItem { get; }
    }

    public interface IDriveItemRequestBuilder
    {
        IDriveItemRequest Request(IEnumerable<Option> options = null);
        IDriveItemChildrenCollectionRequestBuilder Children { get; }
        IDriveItemContentRequestBuilder Content { get; }
        IDriveItemRequestBuilder ItemWithPath(string path);
    }

    public interface IDriveItemRequest
    {
        Task<DriveItem> GetAsync(CancellationToken cancellationToken = default(CancellationToken));
    }

    public interface IDriveItemChildrenCollectionRequestBuilder
    {
        IDriveItemChildrenCollectionRequest Request(IEnumerable<Option> options = null);
    }

    public interface IDriveItemChildrenCollectionRequest
    {
        Task<IDriveItemChildrenCollectionPage> GetAsync(CancellationToken cancellationToken = default(CancellationToken));
        Task<DriveItem> AddAsync(DriveItem driveItem, CancellationToken cancellationToken = default(CancellationToken));
    }

    public interface IDriveItemChildrenCollectionPage : IList<DriveItem>
    {
    }

    public interface IDriveItemContentRequestBuilder
    {
        IDriveItemContentRequest Request(IEnumerable<Option> options = null);
    }

    public interface IDriveItemContentRequest
    {
        Task<System.IO.Stream> GetAsync(CancellationToken cancellationToken = default(CancellationToken), HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead);
        Task<T> PutAsync<T>(System.IO.Stream content, CancellationToken cancellationToken = default(CancellationToken)) where T : DriveItem;
    }

    internal sealed class UserRequestBuilder : IUserRequestBuilder, IDriveRequestBuilder
    {
        readonly GraphServiceClient _client;

        public UserRequestBuilder(GraphServiceClient client)
        {
            _client = client;
        }

        public IDriveRequestBuilder Drive => this;

        public IDriveItemRequestBuilder Root => new DriveItemRequestBuilder(_client, () => "");
    }

    internal sealed class SharesCollectionRequestBuilder : ISharesCollectionRequestBuilder
    {
        readonly GraphServiceClient _client;

        public SharesCollectionRequestBuilder(GraphServiceClient client)
        {
            _client = client;
        }

        public ISharedDriveItemRequestBuilder this[string id] => new SharedDriveItemRequestBuilder(_client, id);
    }

    internal sealed class SharedDriveItemRequestBuilder : ISharedDriveItemRequestBuilder
    {
        readonly GraphServiceClient _client;
        readonly string _shareId;

        public SharedDriveItemRequestBuilder(GraphServiceClient client, string shareId)
        {
            _client = client;
            _shareId = shareId;
        }

        // The share id is resolved when a request runs, so a bad id fails like a request to the service.
        public IDriveItemRequestBuilder DriveItem => new DriveItemRequestBuilder(_client, () => _client.Drive.ResolveShareId(_shareId));
    }

    internal sealed class DriveItemRequestBuilder : IDriveItemRequestBuilder
    {
        readonly GraphServiceClient _client;
        readonly Func<string> _relativePath;

        public DriveItemRequestBuilder(GraphServiceClient client, Func<string> relativePath)
        {
            _client = client;
            _relativePath = relativePath;
        }

        public IDriveItemRequest Request(IEnumerable<Option> options = null) => new DriveItemRequest(_client, _relativePath, options);

        public IDriveItemChildrenCollectionRequestBuilder Children => new ChildrenRequestBuilder(_client, _relativePath);

        public IDriveItemContentRequestBuilder Content => new ContentRequestBuilder(_client, _relativePath);

        public IDriveItemRequestBuilder ItemWithPath(string path)
        {
            return new DriveItemRequestBuilder(_client, () => LocalDrive.Combine(_relativePath(), path));
        }

        sealed class DriveItemRequest : IDriveItemRequest
        {
            readonly GraphServiceClient _client;
            readonly Func<string> _relativePath;

            /// <summary>
            /// The options are dropped, so query options such as $select or $expand change nothing,
            /// whereas the real SDK adds them to the request URL; the cancellation token of
            /// GetAsync is unused as well.
            /// </summary>
            public DriveItemRequest(GraphServiceClient client, Func<string> relativePath, IEnumerable<Option> options)
            {
                _client = client;
                _relativePath = relativePath;
            }

            public async Task<DriveItem> GetAsync(CancellationToken cancellationToken = default(CancellationToken))
            {
                var path = _relativePath();
                await _client.AuthenticateAsync(path).ConfigureAwait(false);
                return _client.Drive.GetItem(path);
            }
        }

        sealed class ChildrenRequestBuilder : IDriveItemChildrenCollectionRequestBuilder, IDriveItemChildrenCollectionRequest
        {
            readonly GraphServiceClient _client;
            readonly Func<string> _relativePath;

            public ChildrenRequestBuilder(GraphServiceClient client, Func<string> relativePath)
            {
                _client = client;
                _relativePath = relativePath;
            }

            public IDriveItemChildrenCollectionRequest Request(IEnumerable<Option> options = null) => this;

            public async Task<IDriveItemChildrenCollectionPage> GetAsync(CancellationToken cancellationToken = default(CancellationToken))
            {
                var path = _relativePath();
                await _client.AuthenticateAsync(path).ConfigureAwait(false);
                return new DriveItemChildrenCollectionPage(_client.Drive.GetChildren(path));
            }

            public async Task<DriveItem> AddAsync(DriveItem driveItem, CancellationToken cancellationToken = default(CancellationToken))
            {
                var path = _relativePath();
                await _client.AuthenticateAsync(path).ConfigureAwait(false);
                return _client.Drive.AddChild(path, driveItem);
            }
        }

        sealed class ContentRequestBuilder : IDriveItemContentRequestBuilder
        {
            readonly GraphServiceClient _client;
            readonly Func<string> _relativePath;

            public ContentRequestBuilder(GraphServiceClient client, Func<string> relativePath)
            {
                _client = client;
                _relativePath = relativePath;
            }

            public IDriveItemContentRequest Request(IEnumerable<Option> options = null) => new ContentRequest(_client, _relativePath, options);
        }

        sealed class ContentRequest : IDriveItemContentRequest
        {
            readonly GraphServiceClient _client;
            readonly Func<string> _relativePath;
            readonly List<HeaderOption> _headers;

            public ContentRequest(GraphServiceClient client, Func<string> relativePath, IEnumerable<Option> options)
            {
                _client = client;
                _relativePath = relativePath;
                _headers = options?.OfType<HeaderOption>().ToList() ?? new List<HeaderOption>();
            }

            string Header(string name) => _headers.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;

            /// <summary>
            /// The completion option and the token are ignored: the whole file is read into memory
            /// before the stream is returned, whereas the real SDK with ResponseHeadersRead hands
            /// back a stream while the response is still arriving.
            /// </summary>
            public async Task<System.IO.Stream> GetAsync(CancellationToken cancellationToken = default(CancellationToken), HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
            {
                var path = _relativePath();
                await _client.AuthenticateAsync(path).ConfigureAwait(false);
                return _client.Drive.OpenContent(path, Header("If-None-Match"));
            }

            public async Task<T> PutAsync<T>(System.IO.Stream content, CancellationToken cancellationToken = default(CancellationToken)) where T : DriveItem
            {
                var path = _relativePath();
                await _client.AuthenticateAsync(path).ConfigureAwait(false);
                return (T)_client.Drive.WriteContent(path, content, Header("If-Match"));
            }
        }
    }

    internal sealed class DriveItemChildrenCollectionPage : List<DriveItem>, IDriveItemChildrenCollectionPage
    {
        public DriveItemChildrenCollectionPage(IEnumerable<DriveItem> items) : base(items)
        {
        }
    }
}
