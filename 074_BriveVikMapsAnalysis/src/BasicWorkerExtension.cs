/*
 * Builds display text from errors raised by web workers. GetDetailErrorMessage prefixes HTTP
 * failures with their status code and turns a cancellation into a short text naming the worker's
 * action. GetWithErrorInBody appends the text of an error element found in an XML response body.
 */
using System;
using System.Net;
using System.Xml;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Common.Services;
using BriveVik.Services.Web;

internal static class BasicWorkerExtension
{
    public static string GetDetailErrorMessage<T>(this BasicWorker<T> basicWorker, ErrorEventArgs e)
    {
        if (e?.Exception == null)
            return null;

        HttpClientResponseException responseException = e.Exception as HttpClientResponseException;
        if (responseException != null)
        {
            // A missing response message falls back to the default status code 0.
            HttpStatusCode statusCode = responseException.ResponseMessage?.StatusCode ?? default(HttpStatusCode);
            return string.Format("{0} {1}", statusCode, e.Exception.Message);
        }

        // Example: an ActionText of "Import" gives "Import abgebrochen".
        if (e.Exception is OperationCanceledException)
            return string.Format("{0} abgebrochen", basicWorker?.ActionText);

        return e.Exception.Message;
    }

    public static string GetWithErrorInBody(HttpClientResponseException cre)
    {
        if (cre == null)
            return null;

        // Blocks until the response body has been read. An empty or missing body returns the
        // exception message alone.
        string body = cre.ResponseMessage?.Content?.ReadAsStringAsync()?.Result;
        if (string.IsNullOrEmpty(body))
            return cre.Message;

        try
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities or DTDs referenced by the body are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(body);

            XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
            nsManager.AddNamespace("p", "urn:ietf:rfc:7807");

            // Takes the first MVC-Errors element in the p namespace anywhere in the document. A
            // parse failure is traced and returns the plain exception message.
            XmlNode errorsNode = doc.SelectSingleNode("//p:MVC-Errors", nsManager);
            string errors = errorsNode?.InnerText;

            return string.IsNullOrEmpty(errors) ? cre.Message : cre.Message + "\n" + errors;
        }
        catch (Exception ex)
        {
            TraceHelper.TraceError(ex, true);
            return cre.Message;
        }
    }
}
