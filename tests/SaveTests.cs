/*
 * These tests check the save button, app bar index 0, in both licence states. In the trial it
 * leads to the buy prompt, and nothing is saved to the device's pictures folder. In the full
 * version the shown day's picture is written under a name built from its date, and it must match
 * the archive's bytes.
 */
using Microsoft.Phone.Marketplace;
using Xunit;

public class SaveTests : PhoneTest
{
	[Fact]
	public void In_the_trial_saving_offers_the_store_and_saves_nothing()
	{
		var device = Loaded();
		CancelThenBuy(device, "click 0", "Whether to go to the store to buy the official version to save the wallpaper?");
		Assert.DoesNotContain("tray: saving", device.Told());
		Assert.Empty(Directory.GetFiles(device.Pictures));
	}

	[Fact]
	public void The_full_version_saves_the_shown_picture_under_its_date()
	{
		// The licence is set before Loaded so the app starts as the full version.
		LicenseInformation.Trial = false;
		var device = Loaded();
		device.Type("swipe -200");
		Until(() => Tray(device).StartsWith("2014/12/06      2"));
		device.Type("click 0");
		// The test waits both for the save to finish and for the tray to show the day line again.
		Until(() => device.Told().Contains("tray: save completed") && device.Told()[^1].StartsWith("tray: 2014/12/06      2"));
		var file = Path.Combine(device.Pictures, "bingwallpaper_20141206.jpg");
		// The three entries just before the last one record the save in order.
		Assert.Equal(["tray: saving", "saved: " + file, "tray: save completed"], device.Told()[^4..^1]);
		// This request goes through the archive proxy set in PhoneTest, so it fetches the same
		// bytes the app saved.
		var picture = new HttpClient().GetByteArrayAsync("http://s.cn.bing.net/az/hprichbg/rb/RedRocks_EN-US8843218832_480x800.jpg").Result;
		Assert.Equal(picture, File.ReadAllBytes(file));
	}
}
