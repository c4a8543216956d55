// Stand-in for the phone platform: Microsoft.Phone's page, frame, app bar, tray, tasks and licence,
// and the XNA media library. What reaches the phone's user is shown by the device.
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Microsoft.Phone.Shell;
using StandIn;

namespace Microsoft.Phone.Controls
{
	public class PhoneApplicationFrame : Frame
	{
	}

	public class PhoneApplicationPage : Page
	{
		public ApplicationBar ApplicationBar { get; set; }

		public event EventHandler<CancelEventArgs> BackKeyPress;

		/// <summary>
		/// True when the page cancels the back key and so stays open.
		/// </summary>
		internal bool Back()
		{
			var e = new CancelEventArgs();
			BackKeyPress?.Invoke(this, e);
			return e.Cancel;
		}
	}
}

namespace Microsoft.Phone.Shell
{
	[ContentProperty("Buttons")]
	public class ApplicationBar
	{
		public IList Buttons { get; } = new List<object>();
	}

	public class ApplicationBarIconButton
	{
		public string Text { get; set; }

		public Uri IconUri { get; set; }

		public bool IsEnabled { get; set; } = true;

		public event EventHandler Click;

		internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
	}

	public class ProgressIndicator
	{
		string text;

		public string Text
		{
			get => text;
			set
			{
				text = value;
				if (Device.Current.Tray == this) Device.Current.Tray = this;
			}
		}

		public bool IsIndeterminate { get; set; }

		public bool IsVisible { get; set; }
	}

	public static class SystemTray
	{
		public static void SetProgressIndicator(DependencyObject element, ProgressIndicator progressIndicator) => Device.Current.Tray = progressIndicator;
	}

	public enum IdleDetectionMode { Enabled, Disabled }

	public class PhoneApplicationService
	{
		public static PhoneApplicationService Current { get; internal set; }

		public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }
	}
}

namespace Microsoft.Phone.Tasks
{
	public class MarketplaceDetailTask
	{
		public string ContentIdentifier { get; set; }

		public void Show() => Device.Current.Tell("store: details of " + ContentIdentifier);
	}

	public class MarketplaceReviewTask
	{
		public void Show() => Device.Current.Tell("store: review");
	}

	public class MarketplaceSearchTask
	{
		public string SearchTerms { get; set; }

		public void Show() => Device.Current.Tell("store: search " + SearchTerms);
	}
}

namespace Microsoft.Phone.Marketplace
{
	/// <summary>
	/// The app is never bought on this device: only a test's own call may say otherwise.
	/// </summary>
	public class LicenseInformation
	{
		internal static bool Trial = true;

		public bool IsTrial() => Trial;
	}
}

namespace Microsoft.Xna.Framework.Media
{
	public class MediaLibrary
	{
		/// <summary>
		/// Writes the picture into the device's pictures folder.
		/// </summary>
		public void SavePicture(string name, byte[] imageBuffer)
		{
			Directory.CreateDirectory(Device.Current.Pictures);
			var path = Path.Combine(Device.Current.Pictures, name);
			File.WriteAllBytes(path, imageBuffer);
			Device.Current.Tell("saved: " + path);
		}
	}
}
