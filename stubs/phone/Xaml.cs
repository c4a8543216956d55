// Stand-in for the phone platform: a small XAML loader for Application.LoadComponent and for
// navigation. Elements come from the presentation namespace or a clr-namespace; attributes are
// plain values, x:Name, attached Owner.Property values or events wired to the root's methods.
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
	static class Xaml
	{
		const string X = "http://schemas.microsoft.com/winfx/2006/xaml";

		static readonly string[] Presentation = ["System.Windows", "System.Windows.Controls", "System.Windows.Media", "System.Windows.Shapes"];

		/// <summary>
		/// "/assembly;component/file" names the assembly; a plain "/file" is the application's. The
		/// build embeds each XAML file under its own name.
		/// </summary>
		static (Assembly, XElement) Read(Uri uri)
		{
			var parts = uri.OriginalString.TrimStart('/').Split(";component/");
			var assembly = parts.Length == 1 ? Application.Current.GetType().Assembly : Assembly.Load(parts[0]);
			using var stream = assembly.GetManifestResourceStream(parts[^1]);
			return (assembly, XElement.Load(stream));
		}

		/// <summary>
		/// Creates the class that the file's x:Class names; its InitializeComponent loads the rest.
		/// </summary>
		internal static object Create(Uri uri)
		{
			var (assembly, root) = Read(uri);
			return Activator.CreateInstance(assembly.GetType((string)root.Attribute(XName.Get("Class", X))));
		}

		internal static void Load(object component, Uri uri) => Fill(component, Read(uri).Item2, component);

		static void Fill(object o, XElement element, object root)
		{
			var type = o.GetType();
			foreach (var a in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
			{
				var name = a.Name.LocalName.Split('.');
				if (a.Name.NamespaceName == X)
				{
					if (name[0] == "Name" && o is DependencyObject named) named.SetValue(FrameworkElement.NameProperty, a.Value);
				}
				else if (name.Length == 2)
				{
					var set = Find(a.Name.NamespaceName, name[0]).GetMethod("Set" + name[1]);
					set.Invoke(null, [o, Value(a.Value, set.GetParameters()[1].ParameterType)]);
				}
				else if (type.GetEvent(name[0]) is EventInfo e)
				{
					var handler = root.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					e.AddEventHandler(o, Delegate.CreateDelegate(e.EventHandlerType, root, handler));
				}
				else
				{
					var property = type.GetProperty(name[0]);
					property.SetValue(o, Value(a.Value, property.PropertyType));
				}
			}
			foreach (var child in element.Elements())
			{
				var name = child.Name.LocalName.Split('.');
				if (name.Length == 2)
				{
					foreach (var value in child.Elements()) Add(o, type.GetProperty(name[1]), Make(value, root));
				}
				else
				{
					Add(o, type.GetProperty(type.GetCustomAttribute<ContentPropertyAttribute>().Name), Make(child, root));
				}
			}
		}

		static object Make(XElement element, object root)
		{
			var o = Activator.CreateInstance(Find(element.Name.NamespaceName, element.Name.LocalName));
			Fill(o, element, root);
			return o;
		}

		static void Add(object o, PropertyInfo property, object value)
		{
			if (property.GetValue(o) is IList list) list.Add(value);
			else property.SetValue(o, value);
		}

		static Type Find(string xmlns, string name)
		{
			var namespaces = xmlns.StartsWith("clr-namespace:") ? [xmlns["clr-namespace:".Length..].Split(';')[0]] : Presentation;
			return namespaces.Select(n => typeof(Xaml).Assembly.GetType(n + "." + name)).First(t => t != null);
		}

		static object Value(string text, Type type) => TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
	}
}
