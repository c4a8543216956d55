// Stand-in for the phone platform: the element tree, the application and its host, message boxes.
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Shell;
using StandIn;

namespace System.Windows
{
	public class DependencyProperty
	{
	}

	public class DependencyObject
	{
		readonly Dictionary<DependencyProperty, object> values = new();

		public void SetValue(DependencyProperty property, object value) => values[property] = value;

		/// <summary>
		/// An unset property gives null in this stub, and callers supply their own fallback (as
		/// Canvas.GetLeft does with 0), unlike the platform, which returns the default value
		/// registered with the property.
		/// </summary>
		public object GetValue(DependencyProperty property) => values.GetValueOrDefault(property);
	}

	public enum Visibility { Visible, Collapsed }

	public enum TextWrapping { NoWrap, Wrap }

	public record struct Point(double X, double Y);

	public record struct Thickness(double Left, double Top, double Right, double Bottom);

	public record struct Duration(TimeSpan TimeSpan);

	public class PropertyPath(string path)
	{
		public string Path => path;
	}

	public class RoutedEventArgs : EventArgs
	{
	}

	public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

	public class UIElement : DependencyObject
	{
		public Visibility Visibility { get; set; }

		public double Opacity { get; set; } = 1;

		public Transform RenderTransform { get; set; }

		internal UIElement Parent { get; set; }

		/// <summary>
		/// The elements this one holds, for names and for the screen.
		/// </summary>
		internal virtual IEnumerable<UIElement> Items => [];

		public event EventHandler<GestureEventArgs> Tap;

		public event EventHandler ManipulationStarted;

		public event EventHandler<ManipulationDeltaEventArgs> ManipulationDelta;

		public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;

		internal void RaiseTap() => Tap?.Invoke(this, new GestureEventArgs());

		/// <summary>
		/// A sideways drag by dx, delivered as one step.
		/// </summary>
		internal void Drag(double dx)
		{
			var move = new Input.ManipulationDelta { Translation = new Point(dx, 0) };
			ManipulationStarted?.Invoke(this, EventArgs.Empty);
			ManipulationDelta?.Invoke(this, new ManipulationDeltaEventArgs { DeltaManipulation = move });
			ManipulationCompleted?.Invoke(this, new ManipulationCompletedEventArgs { TotalManipulation = move });
		}
	}

	public class FrameworkElement : UIElement
	{
		public static readonly DependencyProperty NameProperty = new();

		public FrameworkElement() => Resources = new(this);

		public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }

		public double Width { get; set; } = double.NaN;

		public double Height { get; set; } = double.NaN;

		public ResourceDictionary Resources { get; }

		public event RoutedEventHandler Loaded;

		internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());

		/// <summary>
		/// Looks through the whole live tree this element is in, names given at run time included,
		/// and through each element's RenderTransform.
		/// </summary>
		public object FindName(string name)
		{
			UIElement root = this;
			while (root.Parent != null) root = root.Parent;
			return Find(root, name);
		}

		static DependencyObject Find(UIElement e, string name)
		{
			if (name == (string)e.GetValue(NameProperty)) return e;
			if (e.RenderTransform != null && name == (string)e.RenderTransform.GetValue(NameProperty)) return e.RenderTransform;
			return e.Items.Select(c => Find(c, name)).FirstOrDefault(found => found != null);
		}
	}

	/// <summary>
	/// A storyboard added to an element's resources resolves its targets from that element.
	/// </summary>
	public class ResourceDictionary : Dictionary<object, object>
	{
		readonly FrameworkElement owner;

		internal ResourceDictionary(FrameworkElement owner) => this.owner = owner;

		public new void Add(object key, object value)
		{
			if (value is Storyboard storyboard) storyboard.Owner = owner;
			base.Add(key, value);
		}
	}

	public class Application
	{
		public Application()
		{
			Current = this;
			PhoneApplicationService.Current = new();
		}

		public static Application Current { get; private set; }

		public UIElement RootVisual { get; set; }

		public SilverlightHost Host { get; } = new();

		/// <summary>
		/// The theme's brushes.
		/// </summary>
		public ResourceDictionary Resources { get; } = new(null) { ["PhoneForegroundBrush"] = new Brush("White"), ["PhoneBackgroundBrush"] = new Brush("Black"), ["PhoneAccentBrush"] = new Brush("Blue") };

		public static void LoadComponent(object component, Uri resourceLocator) => Xaml.Load(component, resourceLocator);
	}

	public class SilverlightHost
	{
		public Content Content { get; } = new();
	}

	/// <summary>
	/// The screen: 480x800 at scale 100 unless the device says otherwise.
	/// </summary>
	public class Content
	{
		public double ActualHeight { get; internal set; } = 800;

		public int ScaleFactor { get; internal set; } = 100;
	}

	public enum MessageBoxButton { OK, OKCancel }

	public enum MessageBoxResult { None, OK, Cancel }

	public static class MessageBox
	{
		/// <summary>
		/// The caption and the button choice are ignored in this stub, unlike the phone's message
		/// box, which shows the caption and offers only the buttons asked for; here the answer is
		/// whatever the device user types, "ok" or "cancel", and the UI thread blocks until then.
		/// </summary>
		public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button) => Device.Current.Ask(messageBoxText);
	}
}

namespace System.Windows.Input
{
	public class GestureEventArgs : EventArgs
	{
	}

	public class ManipulationDelta
	{
		public Point Translation { get; init; }
	}

	public class ManipulationDeltaEventArgs : EventArgs
	{
		public ManipulationDelta DeltaManipulation { get; init; }
	}

	public class ManipulationCompletedEventArgs : EventArgs
	{
		public ManipulationDelta TotalManipulation { get; init; }
	}
}

namespace System.Windows.Navigation
{
	public abstract class UriMapperBase
	{
		public abstract Uri MapUri(Uri uri);
	}

	public class NavigationEventArgs : EventArgs
	{
	}
}
