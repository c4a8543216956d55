// Stand-in for the phone platform: the controls the app and its page use, and frame navigation.
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
	public class UIElementCollection : Collection<UIElement>
	{
		readonly UIElement owner;

		internal UIElementCollection(UIElement owner) => this.owner = owner;

		protected override void InsertItem(int index, UIElement item)
		{
			item.Parent = owner;
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			this[index].Parent = null;
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			foreach (var item in this) item.Parent = null;
			base.ClearItems();
		}
	}

	[ContentProperty("Children")]
	public class Canvas : FrameworkElement
	{
		static readonly DependencyProperty LeftProperty = new(), TopProperty = new();

		public Canvas() => Children = new(this);

		public UIElementCollection Children { get; }

		public Brush Background { get; set; }

		internal override IEnumerable<UIElement> Items => Children;

		public static double GetLeft(UIElement element) => (double?)element.GetValue(LeftProperty) ?? 0;

		public static void SetLeft(UIElement element, double length) => element.SetValue(LeftProperty, length);

		public static double GetTop(UIElement element) => (double?)element.GetValue(TopProperty) ?? 0;

		public static void SetTop(UIElement element, double length) => element.SetValue(TopProperty, length);
	}

	[ContentProperty("Content")]
	public class ContentControl : FrameworkElement
	{
		object content;

		public object Content
		{
			get => content;
			set
			{
				content = value;
				if (value is UIElement e) e.Parent = this;
			}
		}

		internal override IEnumerable<UIElement> Items => content is UIElement e ? [e] : [];
	}

	public class Page : ContentControl
	{
	}

	public class Frame : ContentControl
	{
		public UriMapperBase UriMapper { get; set; }

		public event EventHandler<NavigationEventArgs> Navigated;

		/// <summary>
		/// Creates the page that the mapped address names, shows it, then raises Navigated and the
		/// page's Loaded.
		/// </summary>
		public bool Navigate(Uri source)
		{
			var page = (Page)Xaml.Create(UriMapper.MapUri(source));
			Content = page;
			Navigated?.Invoke(this, new NavigationEventArgs());
			page.RaiseLoaded();
			return true;
		}
	}

	public class Image : FrameworkElement
	{
		public ImageSource Source { get; set; }
	}

	public class TextBlock : FrameworkElement
	{
		public string Text { get; set; } = "";

		public double FontSize { get; set; } = 20;

		public TextWrapping TextWrapping { get; set; }

		// A plain measure with no renderer: a character is half the font size wide, a line 4/3 of
		// it high.
		public double ActualWidth => Text.Length * FontSize / 2;

		public double ActualHeight => Text == "" ? 0 : FontSize * 4 / 3;
	}

	public class Border : FrameworkElement
	{
		UIElement child;

		public UIElement Child
		{
			get => child;
			set
			{
				child = value;
				value.Parent = this;
			}
		}

		public Brush BorderBrush { get; set; }

		public Thickness BorderThickness { get; set; }

		internal override IEnumerable<UIElement> Items => child == null ? [] : [child];
	}

	/// <summary>
	/// Radio buttons are grouped by their parent: checking one unchecks its siblings.
	/// </summary>
	public class RadioButton : ToggleButton
	{
		protected override void OnChecked()
		{
			foreach (var other in Parent?.Items.OfType<RadioButton>() ?? [])
			{
				if (other != this) other.IsChecked = false;
			}
			base.OnChecked();
		}
	}
}

namespace System.Windows.Controls.Primitives
{
	public class ToggleButton : ContentControl
	{
		bool? isChecked = false;

		public event RoutedEventHandler Checked;

		public bool? IsChecked
		{
			get => isChecked;
			set
			{
				if (isChecked == value) return;
				isChecked = value;
				if (value == true) OnChecked();
			}
		}

		protected virtual void OnChecked() => Checked?.Invoke(this, new RoutedEventArgs());
	}
}

namespace System.Windows.Markup
{
	/// <summary>
	/// Names the property that an element's XAML children go to.
	/// </summary>
	public sealed class ContentPropertyAttribute(string name) : Attribute
	{
		public string Name => name;
	}
}
