/*
 * Sends HTTP calls with Unity's WWW class and wraps each one as an HttpResponse. Every request
 * adds the X-Davinci-No-500 header. Status turns a 200 that is flagged by the X-DAVINCI-ERROR
 * response header back into 500, so callers still see the error by status code. The wrapper is
 * polled through Done, and the other properties read the WWW as it stands.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace DavinciConnector
{
    public class UnityHttpExecutor : HttpExecutor
    {
        public HttpResponse Request(string url, byte[] body, Dictionary<string, string> headers)
        {
            // Dictionary.Add throws if the caller already set this header, and the caller's
            // dictionary is changed by this call.
            headers.Add("X-Davinci-No-500", "True");
            return new UnityHttpResponse(new WWW(url, body, headers));
        }

        public class UnityHttpResponse : HttpResponse
        {
            /// <summary>
            /// The greedy prefix makes the group take the last three-digit run, so "HTTP/1.1 404
            /// Not Found" gives 404.
            /// </summary>
            Regex regex = new Regex(@"^.*(?<status>\d{3}).*$");
            WWW www;

            public UnityHttpResponse(WWW www)
            {
                this.www = www;
            }

            public bool Done
            {
                get
                {
                    return www.isDone;
                }
            }

            public bool Error
            {
                get
                {
                    return www.error != null;
                }
            }

            public string ErrorMessage
            {
                get
                {
                    return www.error;
                }
            }

            public int Status
            {
                get
                {
                    // -1 means there is no usable status line.
                    if (!www.responseHeaders.ContainsKey("STATUS")) return -1;
                    Match match = regex.Match(www.responseHeaders["STATUS"]);

                    if (!match.Groups["status"].Success) return -1;

                    int status = System.Convert.ToInt32(match.Groups["status"].Value);
                    if (status == 200 && www.responseHeaders.ContainsKey("X-DAVINCI-ERROR") && "True".Equals(www.responseHeaders["X-DAVINCI-ERROR"]))
                        return 500;

                    return status;
                }
            }

            public byte[] Body
            {
                get
                {
                    return www.bytes;
                }
            }

            public string GetHeader(string name)
            {
                if (!www.responseHeaders.ContainsKey(name))
                    return null;
                return www.responseHeaders[name];
            }
        }
    }
}
