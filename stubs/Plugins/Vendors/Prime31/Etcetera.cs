// Stand-in for Prime31 Etcetera (Android): records every call; the album picker answers through albumChooserSucceededEvent; notifications are kept until cancelled.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VendorStandIns;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        // Every call, as "method|arg|arg...", in order.
        public static readonly List<string> Calls = new List<string>();
        // Notification id -> its call record, until cancelled.
        public static readonly Dictionary<int, string> ScheduledNotifications = new Dictionary<int, string>();
        static int s_NextNotificationId = 1;

        static string Record(params object[] parts)
        {
            string call = string.Join("|", parts);
            Calls.Add(call);
            return call;
        }

        /// <summary>
        /// No gallery picker appears. Success is always reported later with a path under
        /// temporaryCachePath named by the argument, and no file need exist there; the real picker
        /// lets the player choose or cancel.
        /// </summary>
        public static void promptForPictureFromAlbum(string name)
        {
            Record("promptForPictureFromAlbum", name);
            string path = Path.Combine(Application.temporaryCachePath, name);
            SdkCallbacks.Later(() => EtceteraAndroidManager.RaiseAlbumChooserSucceeded(path));
        }

        public static Vector2 getImageSizeAtPath(string filePath)
        {
            Texture2D t = textureFromFileAtPath(filePath);
            return t == null ? Vector2.zero : new Vector2(t.width, t.height);
        }

        /// <summary>
        /// Only records the call, unlike Etcetera, which rescales the image file on disk.
        /// </summary>
        public static void scaleImageAtPath(string filePath, float scale) { Record("scaleImageAtPath", filePath, scale); }

        public static Texture2D textureFromFileAtPath(string filePath)
        {
            if (!File.Exists(filePath)) return null;
            var t = new Texture2D(2, 2);
            t.LoadImage(File.ReadAllBytes(filePath));
            return t;
        }

        public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, string smallIcon, string largeIcon, int requestCode)
        {
            int id = s_NextNotificationId++;
            ScheduledNotifications[id] = Record("scheduleNotification", secondsFromNow, title, subtitle, tickerText, extraData, smallIcon, largeIcon, requestCode);
            return id;
        }

        public static void cancelNotification(int notificationId)
        {
            Record("cancelNotification", notificationId);
            ScheduledNotifications.Remove(notificationId);
        }

        /// <summary>
        /// Only records the call; no mail composer opens, as it would with Etcetera.
        /// </summary>
        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
        {
            Record("showEmailComposer", toAddress, subject, text, isHTML);
        }

        public static void askForReviewNow(string title, string message, bool isCustomStyle)
        {
            Record("askForReviewNow", title, message, isCustomStyle);
        }
    }

    public static class EtceteraAndroidManager
    {
        public static event Action<string> albumChooserSucceededEvent;
        public static event Action<string> notificationReceivedEvent;

        public static void RaiseAlbumChooserSucceeded(string imagePath)
        {
            if (albumChooserSucceededEvent != null) albumChooserSucceededEvent(imagePath);
        }

        // The host's part: the player opened a notification carrying this extra data.
        public static void RaiseNotificationReceived(string extraData)
        {
            if (notificationReceivedEvent != null) notificationReceivedEvent(extraData);
        }
    }
}
