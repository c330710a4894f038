// Stand-in for the Unity Ads service (namespace UnityEngine.Advertisements). No ads are fetched:
// a placement is ready once the service is initialized, and every shown ad is a test ad that plays
// to its end; it is printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    public static class Advertisement
    {
        static bool initialized;
        static readonly HashSet<string> placements = new HashSet<string>();
        static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();

        internal static void Reset()
        {
            initialized = false;
            placements.Clear();
            listeners.Clear();
            Banner.isShowing = Banner.isLoaded = false;
        }

        static IEnumerable<IUnityAdsListener> Listeners => listeners.ToList();

        public static void AddListener(IUnityAdsListener listener) => listeners.Add(listener);

        public static void RemoveListener(IUnityAdsListener listener) => listeners.Remove(listener);

        public static void Initialize(string gameId, bool testMode)
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            foreach (var l in Listeners)
            {
                foreach (var p in placements.ToList())
                {
                    l.OnUnityAdsReady(p);
                }
            }
        }

        /// <summary>
        /// IsReady here only reports whether Initialize has run and loads no ad; in Unity Ads a
        /// placement becomes ready only once its ad has loaded.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            placements.Add(placementId);
            return initialized;
        }

        public static void Show(string placementId)
        {
            placements.Add(placementId);
            if (!initialized)
            {
                foreach (var l in Listeners)
                {
                    l.OnUnityAdsDidError("Ads are not initialized");
                    l.OnUnityAdsDidFinish(placementId, ShowResult.Failed);
                }
                return;
            }
            Console.WriteLine("ad shown: " + placementId);
            // Every shown ad reports Finished immediately within Show, whereas Unity Ads plays the
            // ad first and may report Skipped or Failed.
            foreach (var l in Listeners)
            {
                l.OnUnityAdsDidStart(placementId);
                l.OnUnityAdsDidFinish(placementId, ShowResult.Finished);
            }
        }

        public static class Banner
        {
            public static bool isLoaded { get; internal set; }

            // Read by the host: whether the banner is on screen.
            public static bool isShowing { get; internal set; }

            public static void Show(string placementId)
            {
                if (IsReady(placementId))
                {
                    isLoaded = isShowing = true;
                    Console.WriteLine("banner shown: " + placementId);
                }
            }

            public static void Hide()
            {
                isShowing = false;
            }
        }
    }
}
