// Stand-in for UnityEngine.WWW: a real HTTP request, made in the background with System.Net.Http
// (a POST of the body with the headers when a body is given, else a GET). isDone turns true once
// the answer is in; error is set, as in Unity, for a failed connection or an HTTP status of 400 or
// more; responseHeaders holds the answer's headers (any case) and "STATUS", the status line.
// A coroutine that yields it resumes on the first frame after it is done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_client = new HttpClient();

        volatile bool m_isDone;
        string m_error;
        byte[] m_bytes = new byte[0];
        Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            if (postData != null)
                request.Content = new ByteArrayContent(postData);
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            Task.Run(() => Send(request));
        }

        public bool isDone
        {
            get { return m_isDone; }
        }

        public override bool keepWaiting
        {
            get { return !m_isDone; }
        }

        public string error
        {
            get { return m_isDone ? m_error : null; }
        }

        public byte[] bytes
        {
            get { return m_isDone ? m_bytes : new byte[0]; }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return m_isDone ? m_responseHeaders : new Dictionary<string, string>(); }
        }

        // No image is decoded: a finished download gives a blank texture.
        public Texture2D texture
        {
            get { return new Texture2D(1, 1); }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_client.SendAsync(request))
                {
                    m_bytes = await response.Content.ReadAsByteArrayAsync();
                    m_responseHeaders["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers.Concat(response.Content.Headers))
                        m_responseHeaders[header.Key] = string.Join(", ", header.Value);
                    if ((int)response.StatusCode >= 400)
                        m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
            finally
            {
                request.Dispose();
                m_isDone = true;
            }
        }
    }
}
