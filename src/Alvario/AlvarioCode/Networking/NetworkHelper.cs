/*
 * Sends an HTTP HEAD request to the URL and returns true only for a 200 response within fifteen
 * seconds, turning every failure into false.
 */
using System.Net;
using System;

namespace Alvario.AlvarioCode.Networking
{
    public static  class NetworkHelper
    {
        public static bool IsUrlReachable(string url)
        {
            try
            {
                // Relative strings pass this check, but new Uri(url) then throws, so they end in
                // the catch and return false.
                if (!Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute))
                {
                    return false;
                }

                var request = WebRequest.Create(new Uri(url));
                request.Timeout = 15000;
                request.Method = "HEAD";
                
                // GetResponse throws WebException for error statuses such as 404, so those also
                // return false.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // Other success codes, such as 204, still yield false.
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
