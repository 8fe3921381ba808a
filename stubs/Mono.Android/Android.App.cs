// Stand-in for Mono.Android (Android.App, Android.Content, Android.Runtime): activities as the device starts
// them, intents, the package manager reading the app's AndroidManifest.xml, and runtime permissions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public enum Result
    {
        Ok = -1,
    }

    public class Activity : Context
    {
        /// <summary>The app's task: the activities started and not finished, the foreground one last.</summary>
        private static readonly List<Activity> _task = new List<Activity>();

        /// <summary>The activity in the foreground, as the device sees it.</summary>
        public static Activity Current => _task.LastOrDefault();

        /// <summary>The runtime permissions the user has granted to the app on this device.</summary>
        private static readonly HashSet<string> _grantedPermissions = new HashSet<string>();

        /// <summary>Creates the activity and calls its OnCreate, as the device does when it starts one.</summary>
        public static Activity Launch(Type activityType)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            _task.Add(activity);
            activity.OnCreate(null);
            return activity;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>Closes the activity; the one below it in the task, if any, comes back to the foreground.</summary>
        public void Finish()
        {
            _task.Remove(this);
            // OnDestroy runs at once here, with no OnPause or OnStop before it; Android calls
            // those later, after Finish has returned.
            OnDestroy();
        }

        public void StartActivity(Type activityType) => Looper.Main.Post(_ => Launch(activityType), null);

        /// <summary>Shows the intent (a share chooser) and delivers the user's answer to OnActivityResult.</summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            if (StrictMode.DetectsFileUriExposure && intent.ToString().Contains("file://"))
            {
                throw new InvalidOperationException("android.os.FileUriExposedException: file:// exposed beyond app through Intent");
            }
            Looper.Output(intent.ToString());
            // This stub always reports Result.Ok with no data, whereas on Android the user can
            // dismiss the chooser and the result comes back as canceled.
            Looper.Main.Post(_ => OnActivityResult(requestCode, Result.Ok, null), null);
        }

        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public Permission CheckSelfPermission(string permission) =>
            _grantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;

        /// <summary>True once the user has refused the permission; this device's user always allows.</summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        /// <summary>Shows the permission prompt; the user taps Allow.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Looper.Output("permission prompt: allow " + string.Join(", ", permissions) + "? [Allow]");
            _grantedPermissions.UnionWith(permissions);
            var results = permissions.Select(CheckSelfPermission).ToArray();
            Looper.Main.Post(_ => OnRequestPermissionsResult(requestCode, permissions, results), null);
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        private static readonly XNamespace AndroidNamespace = "http://schemas.android.com/apk/res/android";

        /// <summary>The app's manifest, installed beside the app.</summary>
        internal static XElement Manifest => XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;

        public string PackageName => (string)Manifest.Attribute("package");
        public PackageManager PackageManager { get; } = new PackageManager();

        internal static string VersionName => (string)Manifest.Attribute(AndroidNamespace + "versionName");
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraStream = "android.intent.extra.STREAM";

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();
        private string _type;

        private readonly string _action;

        public Intent(string action) => _action = action;

        public Intent SetType(string type)
        {
            _type = type;
            return this;
        }

        public Intent PutExtra(string name, Android.Net.Uri value)
        {
            _extras[name] = value;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser._extras["android.intent.extra.INTENT"] = target;
            chooser._extras["android.intent.extra.TITLE"] = title;
            return chooser;
        }

        public override string ToString() => _action == ActionChooser
            ? "share chooser: " + _extras["android.intent.extra.TITLE"] + " -> " + _extras["android.intent.extra.INTENT"]
            : string.Join(" ", new object[] { _action, _type }.Concat(_extras.Values));
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public class PackageInfo
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != (string)Context.Manifest.Attribute("package"))
            {
                // Android throws PackageManager.NameNotFoundException here, not ArgumentException,
                // so a catch written for the real exception won't catch this one.
                throw new ArgumentException("NameNotFoundException: " + packageName);
            }
            return new PackageInfo { VersionName = Context.VersionName };
        }
    }
}
