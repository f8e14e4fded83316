// Stand-in for the Facebook SDK's result interfaces (Facebook.Unity.IGraphResult, ILoginResult, IShareResult, IAppInviteResult, IAccessTokenRefreshResult).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>Null on success.</summary>
        string Error { get; }
        string RawResult { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IShareResult : IResult { }

    public interface IAppInviteResult : IResult { }

    public interface IAccessTokenRefreshResult : IResult { }

    internal sealed class Result : IGraphResult, ILoginResult, IShareResult, IAppInviteResult, IAccessTokenRefreshResult
    {
        public string Error { get; private set; }
        public string RawResult { get; private set; }
        /// <summary>
        /// Always null in this stub, even for a picture request, whereas the Facebook SDK's graph
        /// result carries the downloaded image here.
        /// </summary>
        public Texture2D Texture { get { return null; } }

        internal static Result Ok(object body) { return new Result { RawResult = JsonSerializer.Serialize(body) }; }

        internal static Result Fail(string error)
        {
            var body = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error } } } };
            return new Result { Error = error, RawResult = JsonSerializer.Serialize(body) };
        }

        public override string ToString() { return RawResult; }
    }
}
