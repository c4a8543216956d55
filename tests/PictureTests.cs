/*
 * These tests check what the first load shows and how the picture address is built. The resolution
 * follows screen height and scale, and the region follows the culture, unless stored "res" and
 * "reg" values override both. A failed network shows a toast, and dragging the toast loads again.
 * The Picture helper waits for img0 and returns its screen line. Clear runs between starts because
 * one start's stored choices would otherwise carry into the next.
 */
using StandIn;
using Xunit;

public class PictureTests : PhoneTest
{
	[Fact]
	public void Todays_picture_shows_with_its_title_tray_and_hotspots()
	{
		var device = Start();
		Until(() => device.Screen().Contains("hotspotCanvas/2 Border"));
		var screen = device.Screen();
		// The tray must have told "loading" before the picture arrived.
		Assert.Contains("tray: loading", device.Told());
		Assert.Equal("2014/12/07      1      Bing Wallpaper", Tray(device));
		Assert.Contains("img0 Image (0,0) http://s.cn.bing.net/az/hprichbg/rb/SnowyOwl_EN-US1043238578_480x800.jpg", screen);
		Assert.Contains("titleText TextBlock (20,40) \"Snowy owls resting among the frosted grasses of a winter meadow at first light, Quebec, Canada \"", screen);
		Assert.Contains("hotspotCanvas/0 Border (65,83)", screen);
		Assert.Contains("hotspotCanvas/2 Border (110,250)", screen);
		// Its LocX is not a number: the hotspot stands at its base point.
		Assert.Contains("hotspotCanvas/1 Border (290,70)", screen);
	}

	[Fact]
	public void Resolution_follows_the_screen_and_region_the_culture_unless_stored()
	{
		// de-DE is not a known region, so the ROW picture is used.
		var unknown = Start("de-DE");
		Assert.Contains("Matterhorn_ROW7788990011_480x800.jpg", Picture(unknown));
		// Its copyright has no "(": the whole of it is the title.
		Until(() => unknown.Screen().Contains("\"The Matterhorn, Switzerland © Max Muster\""));
		Clear();
		// At scale 100 a height of 1280 picks 720x1280.
		Assert.Contains("SnowyOwl_EN-US1043238578_720x1280.jpg", Picture(Start("en-US", height: 1280)));
		Clear();
		// Scale 160 multiplies 480x800 to 768x1280.
		var japan = Start("ja-JP", scale: 160);
		Assert.Contains("Fuji_JA-JP3344556677_768x1280.jpg", Picture(japan));
		Clear();
		Store("res", "1080x1920");
		Store("reg", "ja-JP");
		// The stored resolution and region win over both the culture and the screen.
		Assert.Contains("Fuji_JA-JP3344556677_1080x1920.jpg", Picture(Start("de-DE", height: 1280)));
		// The Japanese day's hotspot has come; the day with <hotspots/> shows none.
		Until(() => japan.Screen().Contains("hotspotCanvas/0 Border"));
		Assert.DoesNotContain("hotspotCanvas/", unknown.Screen());
	}

	[Fact]
	public void With_no_network_a_notice_says_so_and_touching_it_loads_again()
	{
		// Network(false) points the proxy at port 1, so every request fails.
		Network(false);
		var device = Start();
		Until(() => device.Screen().Contains("toast/0 TextBlock (5,13) \":(网络连接失败\""));
		Network(true);
		// Dragging the toast retries the load; once the picture shows, the toast is gone.
		device.Type("drag toast 10");
		Until(() => device.Screen().Contains("SnowyOwl_EN-US1043238578_480x800.jpg"));
		Assert.DoesNotContain("toast", device.Screen());
		// The picture of a newly chosen resolution fails the same way.
		Network(false);
		// Button 1 opens the settings, and checking a resolution reloads the picture at that size.
		device.Type("click 1");
		device.Type("check 720*1280");
		Until(() => device.Screen().Contains("toast/0"));
		Network(true);
		device.Type("drag toast 10");
		Until(() => device.Screen().Contains("SnowyOwl_EN-US1043238578_720x1280.jpg"));
	}

	static string Picture(Device device)
	{
		Until(() => device.Screen().Contains("img0 Image"));
		// Single fails the test if img0 is missing or appears twice.
		return device.Screen().Split('\n').Single(l => l.StartsWith("img0 Image"));
	}
}
