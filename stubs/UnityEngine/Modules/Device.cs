// Stand-in for Unity's Screen, SystemInfo, Handheld and the Android Java bridge: values the host sets; Java calls do nothing
// (a call typed to return a Java object hands back an object of the same kind, as the device would).
namespace UnityEngine
{
    public enum DeviceType { Handheld = 1 }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "StandIn Device";
        public static string deviceName { get; set; } = "StandIn";
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
        public static string operatingSystem { get; set; } = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static bool supportsImageEffects { get; set; } = true;
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Result<T>(methodName);
        internal static T Result<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) => Result<T>(fieldName);
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(methodName);
    }
}
