// Stand-in for the Tapjoy SDK (TapjoyUnity): connects, requests placement content, shows it and reports the video complete through TJPlacement's events.
using VendorStandIns;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public delegate void OnConnectSuccessHandler();
        public delegate void OnConnectFailureHandler();

        public static bool IsConnected { get; private set; }
        public static event OnConnectSuccessHandler OnConnectSuccess;
        public static event OnConnectFailureHandler OnConnectFailure;

        /// <summary>
        /// The id is ignored here, unlike Tapjoy, which attaches it to the session.
        /// </summary>
        public static void SetUserID(string id) { }

        /// <summary>
        /// Always connects later and never raises OnConnectFailure, whereas Tapjoy contacts its
        /// servers and can fail.
        /// </summary>
        public static void Connect()
        {
            SdkCallbacks.Later(() =>
            {
                IsConnected = true;
                if (OnConnectSuccess != null) OnConnectSuccess();
            });
        }
    }

    public class TJPlacement
    {
        public delegate void OnRequestSuccessHandler(TJPlacement placement);
        public delegate void OnRequestFailureHandler(TJPlacement placement, string error);
        public delegate void OnContentReadyHandler(TJPlacement placement);
        public delegate void OnContentShowHandler(TJPlacement placement);
        public delegate void OnContentDismissHandler(TJPlacement placement);
        public delegate void OnVideoStartHandler(TJPlacement placement);
        public delegate void OnVideoErrorHandler(TJPlacement placement, string message);
        public delegate void OnVideoCompleteHandler(TJPlacement placement);

        public static event OnRequestSuccessHandler OnRequestSuccess;
        public static event OnRequestFailureHandler OnRequestFailure;
        public static event OnContentReadyHandler OnContentReady;
        public static event OnContentShowHandler OnContentShow;
        public static event OnContentDismissHandler OnContentDismiss;
        public static event OnVideoStartHandler OnVideoStart;
        public static event OnVideoErrorHandler OnVideoError;
        public static event OnVideoCompleteHandler OnVideoComplete;

        readonly string m_Name;
        bool m_Ready;

        TJPlacement(string name) { m_Name = name; }

        public static TJPlacement CreatePlacement(string name) => new TJPlacement(name);

        public string GetName() => m_Name;
        public bool IsContentReady() => m_Ready;

        /// <summary>
        /// Always succeeds and marks content ready; OnRequestFailure is never raised.
        /// </summary>
        public void RequestContent()
        {
            SdkCallbacks.Later(() =>
            {
                if (OnRequestSuccess != null) OnRequestSuccess(this);
                m_Ready = true;
                if (OnContentReady != null) OnContentReady(this);
            });
        }

        /// <summary>
        /// No content is shown, and the video always completes; OnVideoError is never raised.
        /// </summary>
        public void ShowContent()
        {
            if (!m_Ready) return;
            m_Ready = false;
            if (OnContentShow != null) OnContentShow(this);
            if (OnVideoStart != null) OnVideoStart(this);
            SdkCallbacks.Later(() =>
            {
                if (OnVideoComplete != null) OnVideoComplete(this);
                if (OnContentDismiss != null) OnContentDismiss(this);
            });
        }
    }
}
