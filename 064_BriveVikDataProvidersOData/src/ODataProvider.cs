/*
 * Reads data from an OData service into ADO.NET tables. Every path starts with CreateClient, which
 * builds a client for the configured URL and credentials. ReadSchema then fetches the service
 * metadata and turns one entity set into an empty DataTable, using the V4 or V3 Edm reader
 * depending on the model type the service returns. As a side effect ReadSchema refills the shared
 * _EntitySets list, which GetTableNames depends on. CreateReader pages through all entries and
 * CreatePreviewReader takes only the first 15; both feed ODataResultReader, which Table and
 * Preview load into the schema table. Settings are saved as XML attributes, with the password
 * encrypted on write and decrypted on read.
 */
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using System;
using System.Xml;
using System.IO;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Simple.OData.Client;
using Microsoft.OData.Edm;
using System.Linq;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Common.Logging;
using BriveVik.Common.Reflection;
using BriveVik.Common.Encryption;
using BriveVik.Common.Winforms;
using BriveVik.Data.Common.Winforms;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Common.Web;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using IOPath = System.IO.Path;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.OData
{
    /// <summary>
    /// The designer edits the provider through ODataProviderEditor, hosted by
    /// WinformsPropertyPageEditor.
    /// </summary>
    [Editor(typeof(BriveVik.Data.Providers.OData.UI.ODataProviderEditor), typeof(WinformsPropertyPageEditor))]
    public class ODataProvider : BriveVik.Common.ComponentModel.LTComponent, IDataProviderUI, IDataProvider, IIconProvider, IDataProviderDumpEmptyRows, IExternalResourceDependent
    {
        /// <summary>
        /// Backing field for Url; every assignment through the property raises SettingsChanged.
        /// </summary>
        private string _Url;
        private string _TableName;
        /// <summary>
        /// Holds either a List&lt;IEdmEntitySet&gt; from ReadV4Schema or a
        /// List&lt;Microsoft.Data.Edm.IEdmEntitySet&gt; from ReadV3Schema; the object element type
        /// lets one field hold both. ReadSchema resets it to null at the start of every call, so it
        /// is null after failed or unsupported metadata.
        /// </summary>
        private IEnumerable<object> _EntitySets;
        /// <summary>
        /// Built lazily by PropertyPages and disposed in Dispose.
        /// </summary>
        protected List<BriveVik.Common.Controls.Wizard.WizardPage> _PropertyPages;

        /// <summary>
        /// Defaults: the current thread culture, empty rows dumped, and Windows credentials in
        /// place of Username/Password.
        /// </summary>
        public ODataProvider()
        {
            CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            DumpEmptyRows = true;
            UseWindowsAuthentication = true;
        }

        #region Provider Description

        public virtual string Title
        {
            get { return BriveVik.Data.Providers.OData.Properties.Resources.Title; }
        }

        public virtual string Description
        {
            get { return BriveVik.Data.Providers.OData.Properties.Resources.Description; }
        }

        public virtual string TableTitle
        {
            get { return Properties.Resources.TableTitle; }
        }

        /// <summary>
        /// Renders the XAML icon resource at the size and background colour requested by the
        /// caller.
        /// </summary>
        public virtual IImage GetIcon(IconProviderArgs args)
        {
            return XamlImage.GetBitmap(BriveVik.Data.Providers.OData.Properties.Resources.OData1, args.Size, args.BackColor, false);
        }

        public virtual bool CanUseProvider
        {
            get { return true; }
        }

        public virtual bool CanSerialize
        {
            get { return true; }
        }

        #endregion

        #region IDataProvider Members

        public CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// With no TableName this only requests metadata, which proves the service answers and can
        /// be parsed. With a table it opens and closes a preview reader, which also sends a top-15
        /// query. Any failure propagates to the caller.
        /// </summary>
        public virtual void TryRetrieveData()
        {
            if (string.IsNullOrEmpty(TableName))
            {
                var schema = ReadSchema(CreateClient(), null);
            }
            else
            {
                var reader = CreatePreviewReader();
                reader.Close();
            }
        }

        /// <summary>
        /// Turns any exception from TryRetrieveData into false. Each read makes live network
        /// requests.
        /// </summary>
        public bool CanRetrieveData
        {
            get
            {
                try
                {
                    TryRetrieveData();
                    return true;
                }
                catch
                {
                }
                return false;
            }
        }

        public virtual string Url
        {
            get { return _Url; }
            set
            {
                _Url = value;
                RaiseSettingsChanced();
            }
        }

        /// <summary>
        /// Names the entity set to read. It is saved under the XML attribute "EntitySet", and every
        /// assignment raises SettingsChanged.
        /// </summary>
        public virtual string TableName
        {
            get { return _TableName; }
            set
            {
                _TableName = value;
                RaiseSettingsChanced();
            }
        }

        /// <summary>
        /// When true, CreateClient uses the process's default credentials and ignores Username and
        /// Password.
        /// </summary>
        public bool UseWindowsAuthentication { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool DumpEmptyRows { get; set; }

        /// <summary>
        /// Passed unchanged to the client's Filter call; null or empty means no filter is applied.
        /// </summary>
        public string FilterExpression { get; set; }

        /// <summary>
        /// Sends a fresh metadata request on every read. ReadSchema returns null when TableName is
        /// empty, the set is not found, or the set has no structured type, and each of these
        /// becomes a FileNotFoundException.
        /// </summary>
        public DataTable Schema
        {
            get
            {
                var schema = ReadSchema(CreateClient(), TableName);
                if (schema == null)
                {
                    throw new FileNotFoundException();
                }
                return schema;
            }
        }

        /// <summary>
        /// There is no preparation step; settings are only used when a reader or schema is
        /// requested.
        /// </summary>
        public bool Prepare()
        {
            return true;
        }

        /// <summary>
        /// Because this is an iterator, no request is sent until the caller starts enumerating, so
        /// network and service errors surface during enumeration. Entries are yielded page by page,
        /// following server-driven paging links.
        /// </summary>
        protected static IEnumerable<IDictionary<string, object>> FetchData(ODataClient client, string tableName, string filterExpression)
        {
            // The client writes each response's next-page link into this object, so the same
            // instance must be passed to every call for the paging loop to see the latest link.
            var annotations = new ODataFeedAnnotations();

            // The request is built once, and the optional filter is attached before any query
            // runs, so it applies to the first page.
            var request = client.For(tableName);
            if (!String.IsNullOrEmpty(filterExpression))
            {
                request = request.Filter(filterExpression);
            }

            IEnumerable<IDictionary<string, object>> entries = null;
            try
            {
                // Blocks on the async call. Result wraps failures in AggregateException, and the
                // catch rethrows the inner exception so callers see the service's own exception
                // type.
                entries = Task.Factory.StartNew(() => request.FindEntriesAsync(annotations)).Unwrap().Result;
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
            foreach (var entry in entries)
                yield return entry;

            // Fetch entries from next pages if any
            while (annotations.NextPageLink != null)
            {
                // Example: a service sends 100 entries with a next link, then 100 with another
                // link, then 37 with none; the loop runs twice after the first page and yields 237
                // entries in total.
                try
                {
                    // Requests the link the previous response left in annotations; the same
                    // annotations object is overwritten, so the loop ends once a page arrives
                    // without a next link.
                    entries = Task.Factory.StartNew(() => request.FindEntriesAsync(annotations.NextPageLink, annotations)).Unwrap().Result;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerException;
                }
                foreach (var entry in entries)
                    yield return entry;
            }
        }

        /// <summary>
        /// Reads the schema first, so a missing entity set fails before any data query. The reader
        /// pairs that schema with the lazily fetched entries from every page.
        /// </summary>
        public virtual IDataReader CreateReader()
        {
            var client = CreateClient();
            var schema = ReadSchema(client, TableName);
            if (schema == null)
            {
                throw new FileNotFoundException();
            }
            try
            {
                var result = FetchData(client, TableName, FilterExpression);
                return (result != null) ? new ODataResultReader(schema, result) : null;
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Same schema check as CreateReader, but only one request is sent and no paging links are
        /// followed, so at most 15 entries reach the reader.
        /// </summary>
        public virtual IDataReader CreatePreviewReader()
        {
            var client = CreateClient();
            var schema = ReadSchema(client, TableName);
            if (schema == null)
            {
                throw new FileNotFoundException();
            }
            try
            {
                // Top 15 results
                var request = client.For(TableName).Top(15);
                if (!String.IsNullOrEmpty(FilterExpression))
                {
                    // When a filter is set, the request is rebuilt with Filter applied before Top,
                    // so the 15 rows come from the filtered results.
                    request = client.For(TableName).Filter(FilterExpression).Top(15);
                }

                // Fetch first 15 results
                var result = Task.Factory.StartNew(() => request.FindEntriesAsync()).Unwrap().Result;
                // The reader is built from the schema table and the 15 entries already fetched; no
                // further requests are made while reading.
                return (result != null) ? new ODataResultReader(schema, result) : null;
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Each access reads metadata and every page of data again. The reader's schema table
        /// becomes the result, and Load fills it with rows that match the columns built by
        /// ReadSchema. The using block disposes the reader once loading ends.
        /// </summary>
        public DataTable Table
        {
            get
            {
                using (var reader = CreateReader())
                {
                    var table = ((ODataResultReader)reader).Schema;
                    table.Load(reader);
                    return table;
                }
            }
        }

        /// <summary>
        /// Works like Table but loads through the preview reader, so the table holds at most 15
        /// rows.
        /// </summary>
        public DataTable Preview
        {
            get
            {
                using (var reader = CreatePreviewReader())
                {
                    var table = ((ODataResultReader)reader).Schema;
                    table.Load(reader);
                    return table;
                }
            }
        }

        #region Schema reading

        /// <summary>
        /// Override point for the service address; CreateClient calls this instead of reading Url
        /// directly.
        /// </summary>
        protected virtual string GetUrl()
        {
            return Url;
        }

        /// <summary>
        /// A new client is created on every call; no connection or metadata is cached between
        /// calls.
        /// </summary>
        protected virtual ODataClient CreateClient()
        {
            // new Uri throws if the URL is null or not an absolute URI, before any request is
            // made.
            var settings = new ODataClientSettings(new Uri(GetUrl()), null);
            // The client calls this callback when it sets up its HTTP handler. Redirects are
            // followed and the proxy comes from Proxy.GetDefaultProxy.
            settings.OnApplyClientHandler = (h) =>
            {
                h.AllowAutoRedirect = true;
                h.Proxy = Proxy.GetDefaultProxy();
                h.UseProxy = true;
                if (UseWindowsAuthentication)
                {
                    h.UseDefaultCredentials = true;
                }
                else if (!string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password))
                {
                    h.Credentials = new NetworkCredential(Username, Password);
                }
            };
            return new ODataClient(settings);
        }

        /// <summary>
        /// Fetches metadata and chooses the parser by the model type returned: the
        /// Microsoft.OData.Edm model for V4 services, the older Microsoft.Data.Edm model for V3.
        /// Any other result raises NotSupportedException. With a null entity name only _EntitySets
        /// is filled and null is returned.
        /// </summary>
        protected virtual DataTable ReadSchema(ODataClient client, string entityName)
        {
            try
            {
                // Cleared first so GetTableNames sees null, not a stale list, if this call fails.
                _EntitySets = null;
                var result = Task.Factory.StartNew(() => client.GetMetadataAsync(CancellationToken.None)).Unwrap().Result;
                if (result is IEdmModel)
                {
                    return ReadV4Schema(client, (IEdmModel)result, entityName);
                }
                if (result is Microsoft.Data.Edm.IEdmModel)
                {
                    return ReadV3Schema(client, (Microsoft.Data.Edm.IEdmModel)result, entityName);
                }
                throw new NotSupportedException("The service is not supported");
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// An iterator, so metadata is fetched only when enumeration starts. Names are yielded in
        /// container order, each cast to whichever Edm version filled _EntitySets.
        /// </summary>
        public virtual IEnumerable<string> GetTableNames()
        {
            ReadSchema(CreateClient(), null);
            if (_EntitySets == null)
            {
                yield break;
            }
            foreach (var entitySet in _EntitySets)
            {
                if (entitySet is IEdmEntitySet)
                {
                    yield return ((IEdmEntitySet)entitySet).Name;
                }
                if (entitySet is Microsoft.Data.Edm.IEdmEntitySet)
                {
                    yield return ((Microsoft.Data.Edm.IEdmEntitySet)entitySet).Name;

                }
            }
        }

        /// <summary>
        /// Collects the container's entity sets whose type is a collection, then finds the
        /// requested set by case-sensitive name. Only properties declared on the set's own
        /// structured type are turned into columns, so properties inherited from a base type are
        /// not included.
        /// </summary>
        private DataTable ReadV4Schema(ODataClient client, IEdmModel model, string entitySetName)
        {
            var schemaElements   = from es in model.SchemaElements where es.SchemaElementKind == EdmSchemaElementKind.TypeDefinition select es;
            // Only entity-set elements of the single entity container are considered.
            var containerElements = from es in model.EntityContainer.Elements where es.ContainerElementKind == EdmContainerElementKind.EntitySet select es;
            _EntitySets = new List<IEdmEntitySet>();
            foreach(var container in containerElements.OfType<IEdmEntitySet>())
            {
                if(container.Type is IEdmCollectionType)
                {
                    ((List<IEdmEntitySet>)_EntitySets).Add(container);
                }
            }

            // The set list is filled before this check, so a call made only to list tables still
            // updates _EntitySets.
            if(string.IsNullOrEmpty(entitySetName))
            {
                return null;
            }

            IEdmEntitySet entitySet = ((List<IEdmEntitySet>)_EntitySets).Where((set) => set.Name == entitySetName).FirstOrDefault();
            if(entitySet == null)
            {
                return null;
            }
            // Resolves the structured type behind the set; without one there is nothing to map and
            // null is returned.
            var entityType = entitySet.FindStructuredType(model);
            if(entityType == null)
            {
                return null;
            }
            DataTable result = new DataTable(entitySet.Name);

            foreach (var propertyInfo in entityType.DeclaredProperties)
            {
                if (propertyInfo.PropertyKind == EdmPropertyKind.Structural)
                {
                    var structuralProperty = (IEdmStructuralProperty)propertyInfo;
                    if (structuralProperty.Type.Definition.TypeKind == EdmTypeKind.Primitive)
                    {
                        var primitiveType = (IEdmPrimitiveType)structuralProperty.Type.Definition;
                        Type dataType = typeof(object);
                        // Each case either picks a CLR type and breaks, or uses continue, which
                        // skips to the next property so no column is added. Byte, SByte and Int16
                        // are widened to int, Date maps to DateTime, and Guid, Duration,
                        // TimeOfDay, Binary, Stream, spatial and any unlisted kinds get no column.
                        // Example: Id Int32, Name String and Photo Binary yield only the columns
                        // Id (int) and Name (string).
                        switch (primitiveType.PrimitiveKind)
                        {
                            case EdmPrimitiveTypeKind.Boolean:
                                dataType = typeof(bool); break;
                            case EdmPrimitiveTypeKind.Guid:
                                continue;
                            case EdmPrimitiveTypeKind.Byte:
                                dataType = typeof(int); break;
                            case EdmPrimitiveTypeKind.DateTimeOffset:
                                dataType = typeof(DateTimeOffset); break;
                            case EdmPrimitiveTypeKind.Date:
                                dataType = typeof(DateTime); break;
                            case EdmPrimitiveTypeKind.Duration:
                                continue;
                            case EdmPrimitiveTypeKind.TimeOfDay:
                                continue;
                            case EdmPrimitiveTypeKind.Decimal:
                                dataType = typeof(decimal); break;
                            case EdmPrimitiveTypeKind.Double:
                                dataType = typeof(double); break;
                            case EdmPrimitiveTypeKind.Single:
                                dataType = typeof(float); break;
                            case EdmPrimitiveTypeKind.SByte:
                                dataType = typeof(int); break;
                            case EdmPrimitiveTypeKind.Int16:
                                dataType = typeof(int); break;
                            case EdmPrimitiveTypeKind.Int32:
                                dataType = typeof(int); break;
                            case EdmPrimitiveTypeKind.Int64:
                                dataType = typeof(long); break;
                            case EdmPrimitiveTypeKind.String:
                                dataType = typeof(string); break;
                            case EdmPrimitiveTypeKind.Binary:
                                continue;
                            case EdmPrimitiveTypeKind.Stream:
                                continue;
                            case EdmPrimitiveTypeKind.Geography:
                                continue;
                            case EdmPrimitiveTypeKind.GeographyCollection:
                                continue;
                            case EdmPrimitiveTypeKind.GeographyLineString:
                                continue;
                            case EdmPrimitiveTypeKind.GeographyMultiLineString:
                                continue;
                            case EdmPrimitiveTypeKind.GeographyMultiPoint:
                                continue;
                            case EdmPrimitiveTypeKind.GeographyMultiPolygon:
                                continue;
                            case EdmPrimitiveTypeKind.GeographyPoint:
                                continue;
                            case EdmPrimitiveTypeKind.GeographyPolygon:
                                continue;
                            case EdmPrimitiveTypeKind.Geometry:
                                continue;
                            case EdmPrimitiveTypeKind.GeometryCollection:
                                continue;
                            case EdmPrimitiveTypeKind.GeometryLineString:
                                continue;
                            case EdmPrimitiveTypeKind.GeometryMultiLineString:
                                continue;
                            case EdmPrimitiveTypeKind.GeometryMultiPoint:
                                continue;
                            case EdmPrimitiveTypeKind.GeometryMultiPolygon:
                                continue;
                            case EdmPrimitiveTypeKind.GeometryPoint:
                                continue;
                            case EdmPrimitiveTypeKind.GeometryPolygon:
                                continue;
                            default:
                                continue;
                        }

                        // Columns.Add creates a string column, whose type is then replaced,
                        // together with the nullability rule from the metadata.
                        var column = result.Columns.Add(propertyInfo.Name);
                        if (structuralProperty.Type.IsNullable == false)
                        {
                            column.AllowDBNull = false;
                        }
                        column.DataType = dataType;
                    }
                }
            }
            // A primary key is set only for a single-part key whose column was created. Composite
            // keys and keys of a skipped kind, such as a Guid Id, leave the table without one.
            if(entityType is IEdmEntityType)
            {
                var entityPrimitiveType = (IEdmEntityType)entityType;
                if(entityPrimitiveType.DeclaredKey != null && entityPrimitiveType.DeclaredKey.Count() == 1)
                {
                    var keyPart = entityPrimitiveType.DeclaredKey.First();
                    if(result.Columns.Contains(keyPart.Name))
                    {
                        result.PrimaryKey = new DataColumn[] { result.Columns[keyPart.Name] };
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects entity sets from every entity container in the model, without the
        /// collection-type check used for V4, then maps the matching set's declared properties the
        /// same way.
        /// </summary>
        private DataTable ReadV3Schema(ODataClient client, Microsoft.Data.Edm.IEdmModel model, string entitySetName)
        {
            var entityTypes = from st in model.SchemaElements where st.SchemaElementKind == Microsoft.Data.Edm.EdmSchemaElementKind.TypeDefinition select st;
            var containers = from st in model.SchemaElements where st.SchemaElementKind == Microsoft.Data.Edm.EdmSchemaElementKind.EntityContainer select st;
            _EntitySets = new List<Microsoft.Data.Edm.IEdmEntitySet>();
            foreach(var schemaElement in containers)
            {
                var entityContainer = (Microsoft.Data.Edm.IEdmEntityContainer)schemaElement;
                foreach (var container in entityContainer.Elements)
                {
                    if (container is Microsoft.Data.Edm.IEdmEntitySet)
                    {
                        ((List<Microsoft.Data.Edm.IEdmEntitySet>)_EntitySets).Add((Microsoft.Data.Edm.IEdmEntitySet)container);
                    }
                }
            }

            if (string.IsNullOrEmpty(entitySetName))
            {
                return null;
            }

            var entitySet = ((List<Microsoft.Data.Edm.IEdmEntitySet>)_EntitySets).Where((set) => set.Name == entitySetName).FirstOrDefault();
            if(entitySet == null)
            {
                return null;
            }
            DataTable result = new DataTable(entitySet.Name);

            // ElementType gives the entity type directly, so no structured-type lookup is needed
            // here.
            foreach(var propertyInfo in entitySet.ElementType.DeclaredProperties)
            {
                if(propertyInfo.PropertyKind == Microsoft.Data.Edm.EdmPropertyKind.Structural)
                {
                    var structuralProperty = (Microsoft.Data.Edm.IEdmStructuralProperty)propertyInfo;
                    if (structuralProperty.Type.Definition.TypeKind == Microsoft.Data.Edm.EdmTypeKind.Primitive)
                    {
                        Type dataType = typeof(object);
                        var primitiveType = (Microsoft.Data.Edm.IEdmPrimitiveType)structuralProperty.Type.Definition;
                        // Mirrors the V4 mapping, except that V3 has Time and DateTime kinds, both
                        // mapped to DateTime, and no separate Date kind. Unmapped kinds skip the
                        // property through continue.
                        switch(primitiveType.PrimitiveKind)
                        {
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Boolean:
                                dataType = typeof(bool); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Guid:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Byte:
                                dataType = typeof(int); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.DateTimeOffset:
                                dataType = typeof(DateTimeOffset); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Decimal:
                                dataType = typeof(decimal); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Double:
                                dataType = typeof(double); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Single:
                                dataType = typeof(float); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.SByte:
                                dataType = typeof(int); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Int16:
                                dataType = typeof(int); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Int32:
                                dataType = typeof(int); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Int64:
                                dataType = typeof(long); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.String:
                                dataType = typeof(string); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Binary:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Time:
                                dataType = typeof(DateTime); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.DateTime:
                                dataType = typeof(DateTime); break;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Geography:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeographyPoint:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeographyLineString:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeographyPolygon:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeographyCollection:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeographyMultiPolygon:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeographyMultiLineString:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeographyMultiPoint:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.Geometry:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeometryPoint:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeometryLineString:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeometryPolygon:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeometryCollection:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeometryMultiPolygon:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeometryMultiLineString:
                                continue;
                            case Microsoft.Data.Edm.EdmPrimitiveTypeKind.GeometryMultiPoint:
                                continue;
                            default:
                                continue;
                        }

                        var column = result.Columns.Add(propertyInfo.Name);
                        if(structuralProperty.Type.IsNullable == false)
                        {
                            column.AllowDBNull = false;
                        }
                        column.DataType = dataType;
                    }
                }
            }
            // Same rule as V4: only a single key property that produced a column becomes the
            // primary key.
            if (entitySet.ElementType.DeclaredKey != null && entitySet.ElementType.DeclaredKey.Count() == 1)
            {
                var keyPart = entitySet.ElementType.DeclaredKey.First();
                if (result.Columns.Contains(keyPart.Name))
                {
                    result.PrimaryKey = new DataColumn[] { result.Columns[keyPart.Name] };
                }
            }
            return result;
        }

        #endregion

        #endregion

        #region ISchemaRefreshable Members

        /// <summary>
        /// Does nothing; Schema, Table and Preview each request metadata again on every access.
        /// </summary>
        public void Refresh()
        {
        }

        #endregion

        #region IPropertyPageProvider Members

        /// <summary>
        /// Raised only by the Url and TableName setters; the other settings change without notice.
        /// </summary>
        public event EventHandler SettingsChanged;

        private void RaiseSettingsChanced()
        {
            if (SettingsChanged != null)
            {
                SettingsChanged(this, EventArgs.Empty);
            }
        }

        
        /// <summary>
        /// Both pages are created once and keep a reference to this provider, in the order they are
        /// added here. They are disposed together with the provider.
        /// </summary>
        public virtual List<BriveVik.Common.Controls.Wizard.WizardPage> PropertyPages
        {
            get
            {
                if (_PropertyPages == null)
                {
                    _PropertyPages = new List<BriveVik.Common.Controls.Wizard.WizardPage>();

                    _PropertyPages.Add(new ODataProviderPage1()
                    {
                        Provider = this
                    });

                    _PropertyPages.Add(new ODataProviderPage2()
                    {
                        Provider = this
                    });
                }
                return _PropertyPages;
            }
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Each attribute is read with the current value as its default, so an attribute missing
        /// from the XML leaves that setting unchanged. Setting Url and TableName here raises
        /// SettingsChanged.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);

            // Expects a culture name as written by WriteXml through CultureInfo.ToString; an
            // unknown name makes the CultureInfo constructor throw.
            CultureInfo = new CultureInfo(helper.GetAttribute("Culture", CultureInfo.ToString()));
            Url = helper.GetAttribute("Url", Url);
            TableName = helper.GetAttribute("EntitySet", TableName);

            UseWindowsAuthentication = helper.GetAttribute("UseWindowsAuthentication", UseWindowsAuthentication);
            Username = helper.GetAttribute("Username", Username);

            try
            {
                // Passphrase, label, formatting and Unicode encoding must match WriteXml exactly,
                // or stored passwords cannot be decrypted. On failure the error is reported and
                // Password keeps its previous value.
                Password = SimpleEncryption.Decrypt(helper.GetAttribute("Password", Password), "<encryption-password>", "ODataProvider", FormattingOptions.None, Encoding.Unicode);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
            DumpEmptyRows = helper.GetAttribute("DumpEmptyRows", DumpEmptyRows);
            FilterExpression = helper.GetAttribute("FilterExpression", FilterExpression);

            // Child content is handed to the base class after all attributes of this element have
            // been read.
            helper.ReadElements(base.ReadXml);
        }

        /// <summary>
        /// Attribute names mirror ReadXml; TableName is saved as "EntitySet". The password is
        /// encrypted with the same settings that ReadXml uses to decrypt it.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);

            helper.WriteAttributeString("Culture", CultureInfo.ToString());
            helper.WriteAttributeString("Url", Url);
            helper.WriteAttributeString("EntitySet", TableName);
            helper.WriteAttributeString("UseWindowsAuthentication", UseWindowsAuthentication);
            helper.WriteAttributeString("Username", Username);
            helper.WriteAttributeString("Password", SimpleEncryption.Encrypt(Password, "<encryption-password>", "ODataProvider", FormattingOptions.None, Encoding.Unicode));
            helper.WriteAttributeString("DumpEmptyRows", DumpEmptyRows);
            helper.WriteAttributeString("FilterExpression", FilterExpression);

            helper.WriteBaseClass(base.WriteXml);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Drops event subscribers, then disposes and removes every property page. The list stays
        /// allocated but empty, so PropertyPages returns that empty list afterwards instead of
        /// building new pages.
        /// </summary>
        public override void Dispose()
        {
            SettingsChanged = null;

            if (_PropertyPages != null)
            {
                foreach (var item in _PropertyPages)
                {
                    item.Dispose();
                }
                _PropertyPages.Clear();
            }

            base.Dispose();
        }

        #endregion

        #region IExternalResourceDependent Members

        /// <summary>
        /// Reports the service URL as one external connection resource, or nothing when no URL is
        /// set. It is reachable only through the IExternalResourceDependent interface.
        /// </summary>
        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            if (string.IsNullOrEmpty(this.Url) == false)
            {
                yield return new BriveVik.Data.Providers.Common.ExternalConnectionResource(BriveVik.Data.Providers.OData.Properties.Resources.Title, this.Url);
            }
        }
        #endregion
    }
}
