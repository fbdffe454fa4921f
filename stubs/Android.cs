// Stand-in for Android and the phone (Device): QPocket runs on it in a terminal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android {
    public class Resource {
        public class Layout {
            public const int SimpleSpinnerItem = 0x01090008;
        }
    }
}

namespace Android.App {
    public class ActivityAttribute : Attribute {
        public string Label;
        public bool MainLauncher;
    }

    public class Activity : Context {
        internal View Content;
        public AssetManager Assets { get; } = new();
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        internal void Create() => OnCreate(null);
        public void SetContentView(int layoutResID) => Content = LayoutInflater.From(this).Inflate(layoutResID, null, false);
        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);
    }
}

namespace Android.Content {
    public class AssetManager {
        /// <summary>
        /// Reads from an Assets folder beside the program on disk, whereas Android's AssetManager
        /// reads assets packed in the app package.
        /// </summary>
        public Stream Open(string fileName) => File.OpenRead(AppContext.BaseDirectory + "Assets/" + fileName);
    }

    public class Context {
        public void StartActivity(Type type) => Device.Start(type);
        /// <summary>
        /// In this stub this only records the intent's text for the next Screen(), whereas Android
        /// would start the matching activity or chooser.
        /// </summary>
        public void StartActivity(Intent intent) => Device.Started += "\nstarted " + intent;

        // The app's Resource.Id or Resource.Layout
        internal Type R(string kind) => GetType().Assembly.GetType(GetType().Namespace + ".Resource+" + kind);
    }

    public class Intent {
        public const string ActionSend = "android.intent.action.SEND", ExtraEmail = "android.intent.extra.EMAIL",
            ExtraCc = "android.intent.extra.CC", ExtraStream = "android.intent.extra.STREAM",
            ExtraSubject = "android.intent.extra.SUBJECT", ExtraText = "android.intent.extra.TEXT";
        string text;

        public Intent(string action) => text = action;

        public Intent PutExtra(string name, object value) {
            text += $"\n  {name}: " + (value is string[] list ? string.Join(", ", list) : value);
            return this;
        }

        public Intent SetType(string type) => PutExtra("type", type);

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent("android.intent.action.CHOOSER").PutExtra("android.intent.extra.TITLE", title).PutExtra("android.intent.extra.INTENT", target);

        public override string ToString() => text;
    }
}

namespace Android.OS {
    public class Bundle { }

    public static class Environment {
        public const string DirectoryDownloads = "Download";

        /// <summary>
        /// This stub creates the folder, and falls back to an sdcard folder beside the program when
        /// EXTERNAL_STORAGE is unset; Android's call returns the path without creating the
        /// directory.
        /// </summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new(Directory.CreateDirectory(Path.Combine(
            System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE") ?? AppContext.BaseDirectory + "sdcard", type)).FullName);
    }
}

namespace Java.IO {
    public record File(string AbsolutePath) {
        public File(File parent, string child) : this(Path.Combine(parent.AbsolutePath, child)) { }
    }
}

namespace Android.Net {
    public record Uri(string Text) {
        public static Uri FromFile(Java.IO.File file) => new("file://" + file.AbsolutePath);
        public override string ToString() => Text;
    }
}

namespace Android.Views {
    public class View {
        public int Id;
        internal string Name;
        internal readonly List<View> Children = new();
        public event EventHandler Click;
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
        public T FindViewById<T>(int id) where T : View => (T)All().FirstOrDefault(v => v.Id == id);
        internal IEnumerable<View> All() => Children.SelectMany(v => v.All()).Prepend(this);
    }

    public class ViewGroup : View { }

    public class LayoutInflater {
        Context context;
        public static LayoutInflater From(Context context) => new() { context = context };

        // Builds the views of Resources/layout/NAME.xml
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) {
            string name = context.R("Layout").GetFields().Single(f => (int)f.GetValue(null) == resource).Name;
            return Build(XElement.Load(AppContext.BaseDirectory + $"Resources/layout/{name}.xml"));
        }

        // A view of the element's class, with the id of its @+id/ name
        View Build(XElement element) {
            var view = (View)Activator.CreateInstance(new[] { "Widget", "Webkit" }
                .Select(p => typeof(View).Assembly.GetType($"Android.{p}.{element.Name.LocalName}")).First(t => t != null));
            string id = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "id")?.Value;
            if (id != null) {
                view.Name = id.Split('/')[1];
                view.Id = (int)context.R("Id").GetField(view.Name).GetValue(null);
            }
            view.Children.AddRange(element.Elements().Select(Build));
            return view;
        }
    }
}

namespace Android.Widget {
    public class LinearLayout : ViewGroup { }

    public class TextView : View {
        public string Text;
    }

    public class ImageButton : View { }

    public abstract class BaseAdapter {
        public abstract int Count { get; }
        public virtual long GetItemId(int position) => position;
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter {
        public abstract T this[int position] { get; }
    }

    public class ArrayAdapter<T> : BaseAdapter {
        readonly IList<T> objects;
        /// <summary>
        /// This stub ignores the context and the resource layout, and GetView builds a new TextView
        /// each call; Android's ArrayAdapter inflates the given layout and reuses convertView when
        /// one is passed.
        /// </summary>
        public ArrayAdapter(Context context, int resource, IList<T> objects) => this.objects = objects;
        public override int Count => objects.Count;
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView { Text = objects[position].ToString() };
    }

    public class AdapterView : ViewGroup {
        public BaseAdapter Adapter { get; set; }
        public int SelectedItemPosition;
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemClickEventArgs> ItemSelected;

        // A tap on row N: a list clicks it, a spinner selects it
        internal void Pick(int position) {
            SelectedItemPosition = position;
            var args = new ItemClickEventArgs { Position = position };
            ItemClick?.Invoke(this, args);
            ItemSelected?.Invoke(this, args);
        }

        public class ItemClickEventArgs : EventArgs {
            public int Position;
        }
    }

    public class ListView : AdapterView { }

    public class Spinner : AdapterView { }
}

namespace Android.Webkit {
    public class WebSettings {
        public bool JavaScriptEnabled;
    }

    // Records the URL it loads; renders nothing
    public class WebView : View {
        public WebSettings Settings { get; } = new();
        public string Url;
        public void LoadUrl(string url) => Url = url;
    }
}

// The phone: runs the activities and prints the top one's screen
public static class Device {
    static readonly List<Activity> stack = new();
    internal static string Started;
    static Activity Top => stack[^1];

    // Starts the MainLauncher activity, then takes a command a line
    public static void Main() {
        Start(Assembly.GetEntryAssembly().GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
        Console.WriteLine(Screen());
        for (string line; stack.Count > 0 && (line = Console.ReadLine()) != null;) {
            Console.WriteLine(Do(line));
        }
    }

    public static void Start(Type type) {
        var activity = (Activity)Activator.CreateInstance(type);
        stack.Add(activity);
        activity.Create();

        // Once shown, a spinner selects its first item
        foreach (Spinner spinner in activity.Content.All().OfType<Spinner>()) {
            spinner.Pick(0);
        }
    }

    public static string Do(string command) {
        string[] words = command.Split(' ');
        if (words[0] == "back") {
            stack.RemoveAt(stack.Count - 1);
        } else if (words[0] == "tap") {
            View view = Top.Content.All().First(v => v.Name == words[1]);
            if (words.Length > 2) {
                ((AdapterView)view).Pick(int.Parse(words[2]));
            } else {
                view.PerformClick();
            }
        }
        return stack.Count > 0 ? Screen() : "";
    }

    // The top activity's label, its views with an id, and intents started since
    public static string Screen() => $"[{Top.GetType().GetCustomAttribute<ActivityAttribute>().Label}]"
        + string.Concat(Top.Content.All().Where(v => v.Name != null).Select(v => $"\n{v.Name}: {Show(v)}"))
        + System.Threading.Interlocked.Exchange(ref Started, "");

    static string Show(View view) => view switch {
        TextView text => text.Text,
        WebView web => web.Url,
        ImageButton => "[button]",
        Spinner spinner => Texts(spinner.Adapter.GetView(spinner.SelectedItemPosition, null, spinner)),
        ListView list => string.Concat(Enumerable.Range(0, list.Adapter.Count).Select(i => $"\n{i}: " + Texts(list.Adapter.GetView(i, null, list)))),
        _ => ""
    };

    static string Texts(View row) => string.Join(" | ", row.All().OfType<TextView>().Select(t => t.Text));
}
