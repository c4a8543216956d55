// Stand-in for the phone platform: brushes, transforms, shapes, storyboards and pictures. Nothing
// is drawn; the device lists what would be.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Controls;

namespace System.Windows.Media
{
	[TypeConverter(typeof(BrushConverter))]
	public class Brush(string color)
	{
		public string Color => color;
	}

	/// <summary>
	/// Turns a color name written in XAML into a brush.
	/// </summary>
	public class BrushConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => new Brush((string)value);
	}

	public class Transform : DependencyObject
	{
	}

	public class ScaleTransform : Transform
	{
		public double ScaleX { get; set; } = 1;

		public double ScaleY { get; set; } = 1;

		public double CenterX { get; set; }

		public double CenterY { get; set; }
	}

	public class ImageSource
	{
	}
}

namespace System.Windows.Shapes
{
	public class Rectangle : FrameworkElement
	{
		public Media.Brush Fill { get; set; }
	}
}

namespace System.Windows.Media.Animation
{
	public enum EasingMode { EaseOut, EaseIn, EaseInOut }

	public class EasingFunctionBase
	{
		public EasingMode EasingMode { get; set; }
	}

	public class SineEase : EasingFunctionBase
	{
	}

	public class DoubleAnimation
	{
		public double? From { get; set; }

		public double? To { get; set; }

		public Duration Duration { get; set; }

		public EasingFunctionBase EasingFunction { get; set; }

		internal string TargetName;

		internal PropertyPath TargetProperty;
	}

	public class Storyboard
	{
		internal FrameworkElement Owner;

		public List<DoubleAnimation> Children { get; } = new();

		public bool AutoReverse { get; set; }

		public event EventHandler Completed;

		public static void SetTargetName(DoubleAnimation element, string name) => element.TargetName = name;

		public static void SetTargetProperty(DoubleAnimation element, PropertyPath path) => element.TargetProperty = path;

		/// <summary>
		/// No frames are drawn: each target jumps to where its animation ends (back to the start
		/// when it reverses). "(Canvas.Left)" sets the attached position; names and properties
		/// match without regard to case.
		/// </summary>
		public void Begin()
		{
			const BindingFlags any = BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
			foreach (var animation in Children)
			{
				var target = Owner.FindName(animation.TargetName);
				var value = AutoReverse ? animation.From : animation.To;
				var path = animation.TargetProperty.Path.Trim('(', ')').Split('.');
				if (path.Length == 2) typeof(Canvas).GetMethod("Set" + path[1], any).Invoke(null, [target, value]);
				else target.GetType().GetProperty(path[0], any).SetValue(target, value);
			}
			Completed?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace System.Windows.Media.Imaging
{
	public class DownloadProgressEventArgs : EventArgs
	{
		public int Progress { get; init; }
	}

	public class BitmapSource : ImageSource
	{
		internal byte[] Bytes;

		public int PixelWidth => Size(7);

		public int PixelHeight => Size(5);

		/// <summary>
		/// Reads the picture's size from the JPEG's frame header.
		/// </summary>
		int Size(int at)
		{
			var i = 2;
			while (Bytes[i + 1] != 0xC0) i += 2 + (Bytes[i + 2] << 8 | Bytes[i + 3]);
			return Bytes[i + at] << 8 | Bytes[i + at + 1];
		}
	}

	public class BitmapImage : BitmapSource
	{
		static readonly HttpClient http = new();

		Uri uriSource;

		public event EventHandler<DownloadProgressEventArgs> DownloadProgress;

		public event EventHandler ImageFailed;

		public Uri UriSource
		{
			get => uriSource;
			set
			{
				uriSource = value;
				Download();
			}
		}

		/// <summary>
		/// Fetches the picture through the HTTP proxy setting; the await brings the events back to
		/// the UI thread.
		/// </summary>
		async void Download()
		{
			try
			{
				Bytes = await http.GetByteArrayAsync(uriSource);
			}
			catch (HttpRequestException)
			{
				ImageFailed?.Invoke(this, EventArgs.Empty);
				return;
			}
			DownloadProgress?.Invoke(this, new DownloadProgressEventArgs { Progress = 100 });
		}
	}

	public class WriteableBitmap : BitmapSource
	{
		public WriteableBitmap(BitmapSource source) => Bytes = source.Bytes;

		/// <summary>
		/// Nothing is drawn, so the picture's own bytes are the JPEG.
		/// </summary>
		public void SaveJpeg(Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality) => targetStream.Write(Bytes);
	}
}
