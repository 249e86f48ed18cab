/*
 * Extends WebClient so that each request it builds gets the Timeout value, in milliseconds, in
 * place of the default timeout.
 */
using System;
using System.Net;

namespace BriveVik.Easymap.Publisher
{
    public class LTWebClient : WebClient
    {
        /// <summary>
        /// Time in milliseconds
        /// </summary>
        public int Timeout { get; set; }

        public LTWebClient()
        {
            // 1,500,000 ms is 25 minutes.
            Timeout = 1500000;
        }
        protected override WebRequest GetWebRequest(Uri address)
        {
            var result = base.GetWebRequest(address);
            result.Timeout = this.Timeout;
            return result;
        }


    }
}
