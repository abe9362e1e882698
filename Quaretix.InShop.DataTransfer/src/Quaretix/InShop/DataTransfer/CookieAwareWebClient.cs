/*
 * Extends WebClient so that every HTTP request it creates uses one shared cookie container,
 * letting cookies set by earlier responses be sent back on later requests from the same client.
 */
using System;
using System.Net;

namespace Quaretix.InShop.DataTransfer
{
    public class CookieAwareWebClient : WebClient
    {
        

        // Create a new cookie container. 
        // This is used to send and receive cookies. 
        private readonly CookieContainer m_container = new CookieContainer();

        public CookieAwareWebClient()
            : base()
        {}

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);

            HttpWebRequest r = request as HttpWebRequest;

            // Non-HTTP requests, such as file or FTP ones, have no cookie container to set and
            // pass through unchanged.
            if (r != null)
            {
                r.CookieContainer = m_container;
            }

            return request;
        }
    }
}
