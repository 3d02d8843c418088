// Stand-in for Android.Views.LayoutInflater: builds views from the app's layout XML files
// (Resources/layout/<name>.xml).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.StandIn;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public class LayoutInflater : Java.Lang.Object
	{
		/// <summary>
		/// The attribute set given to a view's constructor; the inflater applies the layout
		/// element's attributes itself.
		/// </summary>
		private sealed class XmlAttributeSet : IAttributeSet
		{
		}

		private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		internal LayoutInflater(Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public static LayoutInflater From(Context context) => new LayoutInflater(context);

		public static LayoutInflater FromContext(Context context) => From(context);

		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		/// <summary>
		/// Builds the layout's views. With a root and attachToRoot the tree is added to the root
		/// and the root is returned; otherwise the tree's own root view is.
		/// </summary>
		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			View view = Create(AppPackage.LoadXml(resource, "layout"));
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		private View Create(XElement element)
		{
			string tag = element.Name.LocalName;
			if (tag == "include")
			{
				string kind, name;
				if (!AppPackage.TryParseReference((string)element.Attribute("layout"), out kind, out name) || kind != "layout")
					throw new InflateException("Binary XML file: <include> needs a layout=\"@layout/...\" attribute");
				View included = Create(AppPackage.LoadXml("layout", name));
				Apply(included, element);
				return included;
			}

			Type type = ViewType(tag);
			ConstructorInfo constructor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			if (constructor == null)
				throw new InflateException("Binary XML file: Error inflating class " + tag + ": no constructor (Context, IAttributeSet)");

			View view;
			try
			{
				view = (View)constructor.Invoke(new object[] { Context, new XmlAttributeSet() });
			}
			catch (TargetInvocationException ex)
			{
				throw new InflateException("Binary XML file: Error inflating class " + tag + ": " + ex.InnerException.Message);
			}
			Apply(view, element);

			foreach (XElement child in element.Elements().Where(e => e.Name.LocalName != "requestFocus"))
			{
				if (!(view is ViewGroup group))
					throw new InflateException("Binary XML file: " + tag + " cannot hold child views");
				group.AddView(Create(child));
			}
			return view;
		}

		/// <summary>
		/// A tag names a class of Android.Widget or Android.Views, or a full class name in any
		/// loaded assembly (case ignored).
		/// </summary>
		private static Type ViewType(string tag)
		{
			lock (_types)
			{
				Type type;
				if (!_types.TryGetValue(tag, out type))
				{
					Assembly android = typeof(View).Assembly;
					type = tag.Contains('.')
						? AppPackage.FindType(tag)
						: android.GetType("Android.Widget." + tag) ?? android.GetType("Android.Views." + tag);
					if (type == null || !typeof(View).IsAssignableFrom(type))
						throw new InflateException("Binary XML file: Error inflating class " + tag);
					_types[tag] = type;
				}
				return type;
			}
		}

		/// <summary>
		/// Sets what the element's android: attributes say: id, text, hint, visibility,
		/// enabled, checked, src, clickable, focusable and the layout width and height. Ids and
		/// drawables that the code never names have no id and are left out.
		/// </summary>
		private void Apply(View view, XElement element)
		{
			Android.Content.Res.Resources resources = view.Resources;
			ViewGroup.LayoutParams layout = view.LayoutParameters;
			foreach (XAttribute attribute in element.Attributes().Where(a => a.Name.Namespace == AppPackage.AndroidNs))
			{
				string value = attribute.Value;
				string kind, name;
				int id;
				switch (attribute.Name.LocalName)
				{
					case "id":
						if (AppPackage.TryParseReference(value, out kind, out name) && AppPackage.TryGetId("id", name, out id))
							view.Id = id;
						break;
					case "text":
						((TextView)view).Text = resources.Text(value);
						break;
					case "hint":
						((TextView)view).Hint = resources.Text(value);
						break;
					case "visibility":
						view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
						break;
					case "enabled":
						view.Enabled = bool.Parse(value);
						break;
					case "checked":
						((CompoundButton)view).Checked = bool.Parse(value);
						break;
					case "src":
						if (AppPackage.TryParseReference(value, out kind, out name) && AppPackage.TryGetId("drawable", name, out id))
							((ImageView)view).SetImageResource(id);
						break;
					case "clickable":
						view.Clickable = bool.Parse(value);
						break;
					case "focusable":
						view.Focusable = bool.Parse(value);
						break;
					case "layout_width":
						layout = new ViewGroup.LayoutParams(Dimension(value, resources), layout?.Height ?? ViewGroup.LayoutParams.WrapContent);
						break;
					case "layout_height":
						layout = new ViewGroup.LayoutParams(layout?.Width ?? ViewGroup.LayoutParams.WrapContent, Dimension(value, resources));
						break;
				}
			}
			if (layout != view.LayoutParameters)
				view.LayoutParameters = layout;
		}

		/// <summary>
		/// match_parent / fill_parent, wrap_content, or a size in dp, sp or px as pixels.
		/// </summary>
		private static int Dimension(string value, Android.Content.Res.Resources resources)
		{
			switch (value)
			{
				case "match_parent":
				case "fill_parent":
					return ViewGroup.LayoutParams.MatchParent;
				case "wrap_content":
					return ViewGroup.LayoutParams.WrapContent;
			}
			string number = value.TrimEnd('d', 'i', 'p', 's', 'x');
			ComplexUnitType unit = value.EndsWith("px") ? ComplexUnitType.Px : value.EndsWith("sp") ? ComplexUnitType.Sp : ComplexUnitType.Dip;
			return (int)TypedValue.ApplyDimension(unit, float.Parse(number, System.Globalization.CultureInfo.InvariantCulture), resources.DisplayMetrics);
		}
	}
}
