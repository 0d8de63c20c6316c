// Stands in for the Facebook SDK (Facebook.Unity): Init and log-in succeed at once with a made-up access token;
// FB.API keeps the request (path, fields, byte count of each binary field) and answers it back without error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { POST }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get { return null; } }
        public bool Cancelled { get { return false; } }
        public IDictionary<string, object> ResultDictionary { get; }
        public string RawResult { get; }
        internal Result(Dictionary<string, object> dict) { ResultDictionary = dict; RawResult = Json(dict); }
        internal static string Json(object o)
        {
            return JsonSerializer.Serialize(o, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }

    public static class FB
    {
        // The last FB.API request as JSON (path, method, fields, binary: byte count per field), for tests.
        public static string lastRequest;
        public static bool IsInitialized { get; private set; }
        public static string AppId { get { return ""; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            callback?.Invoke(new Result(new Dictionary<string, object> { { "access_token", Guid.NewGuid().ToString("N") } }));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            var dict = new Dictionary<string, object> { { "path", query }, { "method", method.ToString() },
                { "fields", formData.fields }, { "binary", formData.binary.ToDictionary(b => b.Key, b => b.Value.Length) } };
            var result = new Result(dict);
            lastRequest = result.RawResult;
            callback?.Invoke(result);
        }
    }
}
