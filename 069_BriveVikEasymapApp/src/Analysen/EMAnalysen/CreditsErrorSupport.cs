/*
 * Turns an exception from an HTTP service call into a user message. It returns the
 * Err_Credits_verbraucht resource string only when the response status is 403 Forbidden, and null
 * in every other case.
 */
using System;
using BriveVik.Easymap.App.Analysen.EMAnalysen.Recordbased;
using BriveVik.Services.Web;

namespace BriveVik.Easymap.App.Analysen.EMAnalysen
{
  internal static class CreditsErrorSupport
  {
    public static string GetDetailErrorMessage(Exception ex)
    {
      var httpEx = ex as HttpClientResponseException;
      if (httpEx != null)
      {
        var statusCode = httpEx.ResponseMessage?.StatusCode;
        // If there is no response, the status becomes 0. That never equals Forbidden, so the
        // method returns null.
        var code = statusCode ?? (System.Net.HttpStatusCode)0;
        if (code == System.Net.HttpStatusCode.Forbidden)
        {
          return Analysen_EMAnalysen_Recordbased_Resources.Err_Credits_verbraucht;
        }
      }

      return null;
    }
  }
}
