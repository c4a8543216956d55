/*
 * These tests check how the App starts and how the app bar reads. Any address opens a new
 * mainpage, the frame becomes RootVisual only on the first navigation, and idle detection is
 * disabled. The app bar labels follow the culture, with a fourth feedback button for the Chinese
 * cultures only.
 */
using System.Windows;
using bingpaper;
using Microsoft.Phone.Shell;
using StandIn;
using Xunit;

public class StartTests : PhoneTest
{
	[Fact]
	public void Any_address_opens_the_main_page_which_becomes_the_root_visual_once()
	{
		App app = null;
		var device = new Device("en-US");
		device.Start(() => app = new App(), a => a.Frame.Navigate(new Uri("/some/other.xaml?x=1", UriKind.Relative)));
		object first = null, root = null, second = null;
		device.Do(() =>
		{
			first = app.Frame.Content;
			root = Application.Current.RootVisual;
			// Clearing RootVisual before the second navigation shows that the app does not set it
			// again.
			Application.Current.RootVisual = null;
			app.Frame.Navigate(new Uri("/", UriKind.Relative));
			second = app.Frame.Content;
		});
		Assert.IsType<mainpage>(first);
		Assert.Same(app.Frame, root);
		Assert.IsType<mainpage>(second);
		Assert.NotSame(first, second);
		device.Do(() => root = Application.Current.RootVisual);
		Assert.Null(root);
		Assert.Equal(IdleDetectionMode.Disabled, PhoneApplicationService.Current.ApplicationIdleDetectionMode);
	}

	[Fact]
	public void The_app_bar_reads_in_the_phones_language_and_keeps_feedback_for_Chinese()
	{
		// Each culture starts after Clear; Bar splits the last screen line into its buttons.
		var bars = new[] { "zh-CN", "fr-FR", "ja-JP", "zh-TW", "en-US" }.Select(culture =>
		{
			Clear();
			return Bar(Start(culture));
		}).ToArray();
		Assert.Equal(["保存", "设置", "评价", "反馈"], bars[0]);
		Assert.Equal(["sauver", "paramètres", "évaluer"], bars[1]);
		Assert.Equal(["保存", "設定", "評価"], bars[2]);
		Assert.Equal(["儲存", "設定", "評價", "反馈"], bars[3]);
		Assert.Equal(["save", "settings", "rate"], bars[4]);
	}
}
