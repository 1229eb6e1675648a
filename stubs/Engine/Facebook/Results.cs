/*
 * Stand-in for the Facebook SDK's result classes: each reads its fields from a ResultContainer.
 * An "error" entry (text, or an object with a message) gives Error; "cancelled": true gives
 * Cancelled.
 */
namespace Facebook.Unity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class ResultBase : IResult
    {
        public ResultBase(ResultContainer resultContainer)
        {
            this.RawResult = resultContainer.RawResult;
            this.ResultDictionary = resultContainer.ResultDictionary;
            object value;
            if (this.ResultDictionary != null && this.ResultDictionary.TryGetValue("error", out value))
            {
                var error = value as IDictionary<string, object>;
                this.Error = error != null ? error["message"] as string : value as string;
            }
            this.Cancelled = this.ResultDictionary != null && this.ResultDictionary.TryGetValue("cancelled", out value) && true.Equals(value);
        }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }

        protected string Text(string key)
        {
            object value;
            return this.ResultDictionary != null && this.ResultDictionary.TryGetValue(key, out value) ? value as string : null;
        }
    }

    internal class LoginResult : ResultBase, ILoginResult
    {
        public LoginResult(ResultContainer resultContainer) : base(resultContainer)
        {
            if (this.Text("access_token") != null)
            {
                // Takes AccessToken.CurrentAccessToken once the answer holds a string
                // access_token, where the SDK builds the token from the answer's own fields.
                this.AccessToken = AccessToken.CurrentAccessToken;
            }
        }

        public AccessToken AccessToken { get; private set; }
    }

    internal class GraphResult : ResultBase, IGraphResult
    {
        public GraphResult(ResultContainer resultContainer, UnityEngine.Texture2D texture = null) : base(resultContainer)
        {
            this.Texture = texture;
            object data;
            if (this.ResultDictionary != null && this.ResultDictionary.TryGetValue("data", out data))
            {
                this.ResultList = data as IList<object>;
            }
        }

        public IList<object> ResultList { get; private set; }

        public UnityEngine.Texture2D Texture { get; private set; }
    }

    internal class AppRequestResult : ResultBase, IAppRequestResult
    {
        public AppRequestResult(ResultContainer resultContainer) : base(resultContainer)
        {
            this.RequestID = this.Text("request");
            object to;
            if (this.ResultDictionary != null && this.ResultDictionary.TryGetValue("to", out to))
            {
                this.To = ((IEnumerable<object>)to).Cast<string>().ToList();
            }
        }

        public string RequestID { get; private set; }

        public IEnumerable<string> To { get; private set; }
    }

    internal class ShareResult : ResultBase, IShareResult
    {
        public ShareResult(ResultContainer resultContainer) : base(resultContainer)
        {
            this.PostId = this.Text("postId");
        }

        public string PostId { get; private set; }
    }

    internal class PayResult : ResultBase, IPayResult
    {
        public PayResult(ResultContainer resultContainer) : base(resultContainer)
        {
        }

        /// <summary>
        /// Never set here, so it stays 0 whatever the answer holds; the SDK reads it from the
        /// answer.
        /// </summary>
        public long ErrorCode { get; private set; }
    }
}
