// Stand-in for Mono.Android (Android.OS, Android.Net, Java.IO): the stand-in device (Android 9 unless the
// setting DEVICE_ANDROID_VERSION says otherwise), StrictMode, and external storage under the Personal folder.
using System;
using System.IO;

namespace Android.OS
{
    /// <summary>
    /// Creates the sdcard folder, which Android does not do; as on Android, the type folder itself
    /// may not exist yet.
    /// </summary>
    public class Bundle
    {
    }

    public static class Build
    {
        public static string Model => "Device stand-in";
        public static string Manufacturer => "Selvovia Meteo Radar stand-in";

        public static class VERSION
        {
            public static string Release => System.Environment.GetEnvironmentVariable("DEVICE_ANDROID_VERSION") ?? "9";
        }
    }

    public static class StrictMode
    {
        private static VmPolicy _vmPolicy;

        /// <summary>From Android 7 on, the default VM policy refuses file:// URIs in intents that leave the app.</summary>
        internal static bool DetectsFileUriExposure =>
            (_vmPolicy?.DetectFileUriExposure ?? true) && int.Parse(Build.VERSION.Release.Split('.')[0]) >= 7;

        public static void SetVmPolicy(VmPolicy policy) => _vmPolicy = policy;

        public sealed class VmPolicy
        {
            internal bool DetectFileUriExposure { get; set; }

            public sealed class Builder
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>The device's external storage, which lives in the Personal folder here.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "sdcard", type);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new Java.IO.File(path);
        }
    }
}

namespace Android.Net
{
    public sealed class Uri
    {
        private readonly string _uri;

        private Uri(string uri) => _uri = uri;

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public override string ToString() => _uri;
    }
}

namespace Java.IO
{
    public class File
    {
        public static readonly string Separator = "/";

        private readonly string _path;

        public File(string path) => _path = path;

        public string AbsolutePath => System.IO.Path.GetFullPath(_path);
    }
}
