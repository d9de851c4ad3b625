// Stands in for the Android device: resources (layouts, ids, strings) read from the app's Resources folder and its Resource class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static partial class Device
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static Type resourceType;
        static Dictionary<int, string> idNames, layoutNames;
        static Dictionary<string, int> ids;
        static Dictionary<(string, string), string> values;
        static int nextId = 0x7e000000;

        /// <summary>The app's assembly: its activities, and its Resource class.</summary>
        public static Assembly AppAssembly { get; set; }
        /// <summary>The folder holding layout/ and values/: Resources beside the running program.</summary>
        static readonly string ResourceDirectory = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The app's generated Resource class (nested Id, Layout, String...): the type SyteRo.Resource.</summary>
        static Type ResourceType => resourceType ?? (resourceType = AppAssembly?.GetType("SyteRo.Resource")
            ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("SyteRo.Resource")).FirstOrDefault(t => t != null));

        static Dictionary<int, string> Names(string nested)
        {
            var map = new Dictionary<int, string>();
            var type = ResourceType?.GetNestedType(nested);
            if (type != null)
                foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    map.TryAdd((int)f.GetValue(null), f.Name);
            return map;
        }

        static void LoadIds()
        {
            if (ids != null) return;
            idNames = Names("Id");
            ids = idNames.GroupBy(e => e.Value).ToDictionary(g => g.Key, g => g.First().Key);
            ids["android:tabhost"] = TabHost.TabHostId;
            ids["android:tabs"] = TabHost.TabsId;
            ids["android:tabcontent"] = TabHost.TabContentId;
        }

        static Dictionary<int, string> drawableNames;

        /// <summary>The name of a drawable (Resource.Drawable field), or null.</summary>
        public static string DrawableName(int id) => (drawableNames ??= Names("Drawable")).TryGetValue(id, out var n) ? n : null;

        /// <summary>The name of a view id (Resource.Id field or layout "@+id/name"), or null.</summary>
        public static string IdName(int id)
        {
            if (id == -1) return null;
            LoadIds();
            return idNames.TryGetValue(id, out var n) ? n : null;
        }

        static int IdOf(string reference)
        {
            LoadIds();
            var name = reference.Substring(reference.IndexOf('/') + 1);
            if (reference.StartsWith("@android:")) name = "android:" + name;
            if (!ids.TryGetValue(name, out var id)) { ids[name] = id = nextId++; idNames[id] = name; }
            return id;
        }

        static string Value(string kind, string name)
        {
            if (values == null)
            {
                values = new Dictionary<(string, string), string>();
                var dir = Path.Combine(ResourceDirectory, "values");
                if (Directory.Exists(dir))
                    foreach (var file in Directory.GetFiles(dir, "*.xml"))
                        foreach (var e in XDocument.Load(file).Root.Elements())
                            if (e.Attribute("name") != null) values[(e.Name.LocalName, (string)e.Attribute("name"))] = e.Value;
            }
            return values.TryGetValue((kind, name), out var v) ? v : null;
        }

        /// <summary>A string resource by id, from Resources/values.</summary>
        public static string GetString(int id)
        {
            if (id == Android.Resource.String.Ok) return "OK";
            var name = Names("String").TryGetValue(id, out var n) ? n : null;
            return name == null ? null : Value("string", name);
        }

        // "@string/x" and "@android:string/ok" give the text, any other text stays.
        static string Text(string value)
        {
            if (value == null || !value.StartsWith("@")) return value;
            if (value == "@android:string/ok") return "OK";
            var slash = value.IndexOf('/');
            return Value(value.Substring(1, slash - 1), value.Substring(slash + 1)) ?? value;
        }

        static int Dimension(string value)
        {
            if (value == null) return 0;
            if (value.StartsWith("@dimen/")) value = Value("dimen", value.Substring(7)) ?? "0";
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            var px = float.Parse(number.Length == 0 ? "0" : number, CultureInfo.InvariantCulture);
            return (int)(value.EndsWith("px") ? px : px * Density + 0.5f);
        }

        static int Size(string value) => value switch
        {
            null => int.MinValue,
            "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
            "wrap_content" => ViewGroup.LayoutParams.WrapContent,
            _ => Dimension(value)
        };

        /// <summary>Builds the views of Resources/layout/NAME.xml, NAME being the layout's Resource.Layout field.</summary>
        internal static View Inflate(Context context, int resource, ViewGroup root, bool attachToRoot)
        {
            if (layoutNames == null) layoutNames = Names("Layout");
            if (!layoutNames.TryGetValue(resource, out var name)) throw new InvalidOperationException("no layout with id 0x" + resource.ToString("x") + " in " + ResourceType);
            var path = Path.Combine(ResourceDirectory, "layout", name + ".xml");
            if (!File.Exists(path)) throw new FileNotFoundException("layout " + name + " is missing", path);
            var top = XDocument.Load(path).Root;
            if (top.Name.LocalName == "merge")
            {
                foreach (var e in top.Elements()) BuildChild(context, e, root);
                return root;
            }
            var view = Create(context, top);
            if (root != null)
            {
                var p = Params(root, top);
                if (attachToRoot) root.AddView(view, p); else view.LayoutParameters = p;
            }
            BuildChildren(context, top, view);
            return attachToRoot && root != null ? root : view;
        }

        static void BuildChildren(Context context, XElement element, View view)
        {
            if (view is ViewGroup group && !(view is AdapterView))
                foreach (var e in element.Elements()) BuildChild(context, e, group);
        }

        static void BuildChild(Context context, XElement e, ViewGroup parent)
        {
            switch (e.Name.LocalName)
            {
                case "include":
                    var layout = (string)e.Attribute("layout");
                    var field = ResourceType?.GetNestedType("Layout")?.GetField(layout.Substring(layout.IndexOf('/') + 1));
                    var included = Inflate(context, (int)field.GetValue(null), parent, true);
                    var id = (string)e.Attribute(AndroidNs + "id");
                    if (id != null && included == parent) parent.GetChildAt(parent.ChildCount - 1).Id = IdOf(id);
                    return;
                case "requestFocus":
                    parent.RequestFocus();
                    return;
            }
            var view = Create(context, e);
            parent.AddView(view, Params(parent, e));
            BuildChildren(context, e, view);
        }

        static readonly string[] Packages = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        static View Create(Context context, XElement e)
        {
            var name = e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName;
            var type = name.Contains('.')
                ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType(name, false, true)).FirstOrDefault(t => t != null)
                : Packages.Select(p => typeof(View).Assembly.GetType(p + name)).FirstOrDefault(t => t != null);
            if (type == null) throw new InvalidOperationException("Binary XML: error inflating class " + name);
            var attrs = new XmlAttributeSet(e);
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) });
            var view = (View)(ctor != null ? ctor.Invoke(new object[] { context, attrs }) : Activator.CreateInstance(type, context));
            Apply(view, e);
            return view;
        }

        static string A(XElement e, string name) => (string)e.Attribute(AndroidNs + name);

        static void Apply(View view, XElement e)
        {
            if (A(e, "id") is string id) view.Id = IdOf(id);
            if (view is TextView t)
            {
                if (A(e, "text") is string text) t.Text = Text(text);
                if (A(e, "hint") is string hint) t.Hint = Text(hint);
            }
            if (view is CompoundButton c && A(e, "checked") == "true") c.Checked = true;
            if (view is LinearLayout l) l.Orientation = A(e, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            if (A(e, "enabled") == "false") view.Enabled = false;
            view.Visibility = A(e, "visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
            if (A(e, "tag") is string tag) view.Tag = Text(tag);
        }

        static readonly Dictionary<string, LayoutRules> Rules = new Dictionary<string, LayoutRules>
        {
            ["layout_toLeftOf"] = LayoutRules.LeftOf, ["layout_toRightOf"] = LayoutRules.RightOf, ["layout_above"] = LayoutRules.Above, ["layout_below"] = LayoutRules.Below,
            ["layout_alignLeft"] = LayoutRules.AlignLeft, ["layout_alignTop"] = LayoutRules.AlignTop, ["layout_alignRight"] = LayoutRules.AlignRight,
            ["layout_alignParentLeft"] = LayoutRules.AlignParentLeft, ["layout_alignParentTop"] = LayoutRules.AlignParentTop, ["layout_alignParentRight"] = LayoutRules.AlignParentRight,
            ["layout_alignParentBottom"] = LayoutRules.AlignParentBottom, ["layout_centerInParent"] = LayoutRules.CenterInParent,
            ["layout_centerHorizontal"] = LayoutRules.CenterHorizontal, ["layout_centerVertical"] = LayoutRules.CenterVertical
        };

        // The parent's own kind of LayoutParams, with the element's layout_ attributes.
        static ViewGroup.LayoutParams Params(ViewGroup parent, XElement e)
        {
            var p = parent.GenerateDefaultLayoutParams();
            int w = Size(A(e, "layout_width")), h = Size(A(e, "layout_height"));
            if (w != int.MinValue) p.Width = w;
            if (h != int.MinValue) p.Height = h;
            if (p is ViewGroup.MarginLayoutParams m)
            {
                int all = Dimension(A(e, "layout_margin"));
                m.SetMargins(A(e, "layout_marginLeft") != null ? Dimension(A(e, "layout_marginLeft")) : all, A(e, "layout_marginTop") != null ? Dimension(A(e, "layout_marginTop")) : all,
                    A(e, "layout_marginRight") != null ? Dimension(A(e, "layout_marginRight")) : all, A(e, "layout_marginBottom") != null ? Dimension(A(e, "layout_marginBottom")) : all);
            }
            if (p is LinearLayout.LayoutParams lp && A(e, "layout_weight") is string weight) lp.Weight = float.Parse(weight, CultureInfo.InvariantCulture);
            if (p is RelativeLayout.LayoutParams rp)
                foreach (var r in Rules)
                    if (A(e, r.Key) is string v) { if (v == "true") rp.AddRule(r.Value); else if (v.StartsWith("@")) rp.AddRule(r.Value, IdOf(v)); }
            return p;
        }

        sealed class XmlAttributeSet : Java.Lang.Object, Android.Util.IAttributeSet
        {
            internal readonly XElement Element;
            public XmlAttributeSet(XElement element) { Element = element; }
        }
    }
}
