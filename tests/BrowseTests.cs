/*
 * These tests drive the main page with swipe gestures to check browsing by day: stepping to the
 * previous day and back, the trial's limit past the sixth day, and the end of a region's archive.
 * Loading is asynchronous, so each step polls with Until and waits for the tray's first screen
 * line to name the expected date and index. Counting archive requests and the entries told to the
 * device shows whether a swipe reused loaded data or changed nothing.
 */
using Xunit;

public class BrowseTests : PhoneTest
{
	[Fact]
	public void A_swipe_goes_to_the_day_before_and_back_with_the_entry_reused_and_a_short_one_snaps_back()
	{
		var device = Loaded();
		device.Type("swipe -200");
		Until(() => Tray(device) == "2014/12/06      2      Bing Wallpaper");
		var screen = device.Screen();
		Assert.Contains("img1 Image (0,0) http://s.cn.bing.net/az/hprichbg/rb/RedRocks_EN-US8843218832_480x800.jpg", screen);
		Assert.DoesNotContain("img0 Image", screen);
		// This counts the archive requests made so far, so that the return to the first day can be
		// shown to ask for nothing new.
		var asked = Archive.Requests.Count(r => r.Contains("HPImageArchive"));
		device.Type("swipe 200");
		Until(() => Tray(device) == "2014/12/07      1      Bing Wallpaper");
		Assert.Contains("img0 Image (0,0) http://s.cn.bing.net/az/hprichbg/rb/SnowyOwl_EN-US1043238578_480x800.jpg", device.Screen());
		Assert.Equal(asked, Archive.Requests.Count(r => r.Contains("HPImageArchive")));
		// A 50-point swipe falls short of a page turn. The canvas must stand back at the origin,
		// and no new entry may be told.
		var told = device.Told().Length;
		device.Type("swipe -50");
		Assert.Contains("imageCanvas Canvas (0,0)", device.Screen());
		Assert.Equal(told, device.Told().Length);
	}

	[Fact]
	public void Past_the_sixth_day_the_trial_asks_to_buy_and_the_page_stays()
	{
		var device = Loaded();
		// Days 2 to 6 are reached in turn. The day's index sits between two runs of six spaces in
		// the tray, so the match does not hit digits inside the date.
		for (var day = 2; day <= 6; day++)
		{
			device.Type("swipe -200");
			Until(() => Tray(device).Contains("      " + day + "      "));
		}
		// The seventh swipe meets the trial prompt. After both answers, the page must still show
		// the sixth day, 2014/12/02, with img5.
		CancelThenBuy(device, "swipe -200", "Whether to go to the store to buy the official version to see more wallpapers?");
		var screen = device.Screen();
		Assert.StartsWith("tray: 2014/12/02      6", screen);
		Assert.Contains("img5 Image (0,0) http://s.cn.bing.net/az/hprichbg/rb/Aurora_EN-US5566778899_480x800.jpg", screen);
	}

	[Fact]
	public void Past_the_last_day_of_the_archive_the_page_steps_back_and_says_no_more()
	{
		// With ja-JP the archive has only two days, so the second swipe goes past its end.
		var device = Start("ja-JP");
		Until(() => Tray(device).StartsWith("2014/12/07      1"));
		device.Type("swipe -200");
		Until(() => Tray(device).StartsWith("2014/12/06      2"));
		device.Type("swipe -200");
		// The app first tells the end notice, then the tray returns to day 2 and its picture
		// stays.
		Until(() => device.Told().Contains("tray: の終わり"));
		Until(() => Tray(device).StartsWith("2014/12/06      2"));
		Assert.Contains("img1 Image (0,0) http://s.cn.bing.net/az/hprichbg/rb/Kyoto_JA-JP4455667788_480x800.jpg", device.Screen());
	}
}
