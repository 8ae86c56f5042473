// Stands in for Mono.Android: only the members that the BRADENOR head and the Forms stand-in call.
// What a device shows (toasts, the PDF viewer, the share sheet, the browser, logcat lines) is
// printed through AndroidDevice as one line each.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uri;

        Uri(string uri)
        {
            this.uri = uri;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => uri;
    }
}

namespace Android.Content
{
    public class Context
    {
        /// <summary>
        /// The app's assets: the Assets folder beside the program.
        /// </summary>
        public Res.AssetManager Assets { get; } = new Res.AssetManager(Path.Combine(AppContext.BaseDirectory, "Assets"));

        public virtual void StartActivity(Intent intent)
        {
            AndroidDevice.Open(intent);
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action, Net.Uri data = null)
        {
            Action = action;
            Data = data;
        }

        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string Type { get; set; }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value as string : null;

        /// <summary>
        /// Only Type changes and Data is kept, unlike Android, where setType clears any data set
        /// before it.
        /// </summary>
        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.extras[ExtraIntent] = target;
            chooser.extras[ExtraTitle] = title;
            return chooser;
        }

        internal Intent Target => extras.TryGetValue(ExtraIntent, out var value) ? value as Intent : null;
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        readonly string root;

        internal AssetManager(string root)
        {
            this.root = root;
        }

        public Stream Open(string fileName) => File.OpenRead(Path.Combine(root, fileName));
    }
}

namespace Android.Graphics
{
    public class Typeface
    {
        public string Asset { get; private set; }

        /// <summary>
        /// Reads the font asset, failing as Android does when it is missing.
        /// </summary>
        public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path)
        {
            using (var stream = mgr.Open(path))
            {
                stream.CopyTo(Stream.Null);
            }
            return new Typeface { Asset = path };
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        string text;

        /// <summary>
        /// The context and the duration are ignored, so Short and Long print alike, where Android
        /// keeps a Long toast on screen for longer.
        /// </summary>
        public static Toast MakeText(Content.Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => AndroidDevice.Print("Toast: " + text);
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Always returns 0, where Android's Log.i returns the number of bytes written.
        /// </summary>
        public static int Info(string tag, string msg)
        {
            AndroidDevice.Print($"I/{tag}: {msg}");
            return 0;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Content.Context
    {
        public Content.Intent Intent { get; set; }

        /// <summary>
        /// These bases do nothing, so an override that never calls base still runs, where Android
        /// throws SuperNotCalledException when onCreate, onStart or onResume does not call through
        /// to super.
        /// </summary>
        protected virtual void OnCreate(OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        /// <summary>
        /// The launch as Android runs it: create, start, resume.
        /// </summary>
        internal void Launch(OS.Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }
    }
}
