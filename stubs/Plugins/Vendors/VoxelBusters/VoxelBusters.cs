// Stand-in for VoxelBusters Cross Platform Native Plugins: the share sheet is recorded and answers CLOSED; utility string extensions; the demo base and the types the demos declare.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using VendorStandIns;

public static class NPBinding
{
    public static VoxelBusters.NativePlugins.Sharing Sharing { get; } = new VoxelBusters.NativePlugins.Sharing();
}

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult { CLOSED }

    [Flags]
    public enum NotificationType { }

    public enum eLeaderboardTimeScope { }

    public class ShareSheet
    {
        public string Text { get; set; }
        public string URL { get; set; }
    }

    public class Sharing
    {
        public delegate void SharingCompletion(eShareResult _result);

        // Every sheet shown, in order.
        public readonly List<ShareSheet> Shown = new List<ShareSheet>();

        /// <summary>
        /// No share sheet opens. The sheet is only stored, and completion always reports CLOSED
        /// later.
        /// </summary>
        public void ShowView(ShareSheet sheet, SharingCompletion onCompletion)
        {
            Shown.Add(sheet);
            SdkCallbacks.Later(() => { if (onCompletion != null) onCompletion(eShareResult.CLOSED); });
        }
    }

    public class AddressBookContact { }

    public class Leaderboard { }
}

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour { }
}

namespace VoxelBusters.NativePlugins.Internal { internal static class NamespaceMarker { } }
namespace VoxelBusters.StoreKit { internal static class NamespaceMarker { } }
namespace VoxelBusters.StoreKit.Internal { internal static class NamespaceMarker { } }

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        public static string ToBase64(this string value) => Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
    }

    public class GUIScrollView { }

    [AttributeUsage(AttributeTargets.Field)]
    public class EnumMaskFieldAttribute : Attribute
    {
        public EnumMaskFieldAttribute(Type enumType) { }
    }
}
