/*
 * These tests check the settings panel, which is button 1 of the app bar. Checking a resolution or
 * region stores it under "res" or "reg" and reloads the picture at once. A second device started
 * over the same store must show those choices checked. The back key must close an open panel
 * before it closes the app.
 */
using Xunit;

public class SettingsTests : PhoneTest
{
	[Fact]
	public void A_chosen_resolution_and_region_are_stored_reloaded_and_checked_after_a_restart()
	{
		var device = Loaded();
		device.Type("click 1");
		var screen = device.Screen();
		Assert.Contains("(x) 480*800(default)", screen);
		Assert.Contains("(x) en-US(default)", screen);
		device.Type("check 720*1280");
		Assert.Equal("720x1280", Stored("res"));
		Until(() => device.Screen().Contains("img0 Image (0,0) http://s.cn.bing.net/az/hprichbg/rb/SnowyOwl_EN-US1043238578_720x1280.jpg"));
		// "Other" stores zh-TW, which gives the ROW picture.
		device.Type("check Other");
		Assert.Equal("zh-TW", Stored("reg"));
		Until(() => device.Screen().Contains("img0 Image (0,0) http://s.cn.bing.net/az/hprichbg/rb/Matterhorn_ROW7788990011_720x1280.jpg"));
		screen = device.Screen();
		Assert.Contains("( ) 480*800(default)", screen);
		Assert.Contains("( ) en-US(default)", screen);
		// No Clear runs before this start, so the stored choices carry into the restarted device.
		var restarted = Loaded();
		restarted.Type("click 1");
		screen = restarted.Screen();
		Assert.Contains("(x) 720*1280", screen);
		Assert.Contains("(x) Other", screen);
		Assert.Contains("Matterhorn_ROW7788990011_720x1280.jpg", screen);
	}

	[Fact]
	public void The_back_key_closes_the_panels_before_it_leaves_the_app()
	{
		var device = Loaded();
		Until(() => device.Screen().Contains("hotspotCanvas/0 Border"));
		device.Type("tap hotspotCanvas/0");
		device.Type("click 1");
		var screen = device.Screen();
		// Opening the settings has closed the hotspot note, so its mask is gone.
		Assert.DoesNotContain("mask", screen);
		Assert.Contains("RadioButton", screen);
		// The first back closes only the panel.
		device.Type("back");
		Assert.False(device.Closed);
		Assert.DoesNotContain("RadioButton", device.Screen());
		device.Type("click 1");
		// Two clicks open the panel and close it again.
		device.Type("click 1");
		Assert.DoesNotContain("RadioButton", device.Screen());
		device.Type("back");
		// With nothing open, back leaves the app.
		Assert.True(device.Closed);
	}
}
