// Stand-in for the Facebook SDK (Facebook.Unity): it initializes, but no one can sign in here: a sign-in answers
// not logged in (on the next tick, as the SDK answers once its dialog is done) and a Graph API call answers with an error.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    // An answer that carries only an error.
    internal class ErrorResult : ILoginResult, IGraphResult
    {
        public ErrorResult(string error)
        {
            Error = error;
        }

        public string Error { get; private set; }

        public bool Cancelled
        {
            get { return false; }
        }

        public string RawResult
        {
            get { return null; }
        }
    }

    public static class FB
    {
        public const string LoginUnavailable = "Facebook sign-in is not available here";
        public const string NotLoggedIn = "Not logged in to Facebook";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        // Sign-in answers waiting for the next tick of the player loop.
        private static readonly List<System.Action> pending = new List<System.Action>();

        static FB()
        {
            Engine.Resetting += () =>
            {
                IsInitialized = false;
                pending.Clear();
            };
            Engine.Ticking += (deltaTime, unscaledDeltaTime) =>
            {
                System.Action[] answers = pending.ToArray();
                pending.Clear();
                foreach (System.Action answer in answers)
                {
                    answer();
                }
            };
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                pending.Add(() => callback(new ErrorResult(LoginUnavailable)));
            }
        }

        // No one is logged in, so there is nothing to log out.
        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
            {
                callback(new ErrorResult(NotLoggedIn));
            }
        }
    }
}
