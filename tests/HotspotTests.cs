/*
 * These tests check the hotspot overlay and the draggable title. Tapping a hotspot shows its note
 * over a mask and hides the other hotspots; tapping the open hotspot again leaves the screen
 * unchanged, and tapping or dragging the mask closes the note. The title tests drag the header: a
 * title wider than the header moves only while both of its edges stay in bounds, and a short title
 * does not move at all.
 */
using Xunit;

public class HotspotTests : PhoneTest
{
	[Fact]
	public void A_hotspots_note_opens_over_a_mask_and_closing_it_brings_the_hotspots_back()
	{
		var device = Loaded();
		// Once hotspotCanvas/2 is on the screen, all three hotspots have been laid out.
		Until(() => device.Screen().Contains("hotspotCanvas/2 Border"));
		device.Type("tap hotspotCanvas/0");
		var screen = device.Screen();
		Assert.Contains("hotspotText TextBlock (20,201.3) \"They hunt by day.Why are these owls awake?\"", screen);
		Assert.Contains("mask Rectangle (0,80)", screen);
		// Above the picture and the header, below the hotspots and the note.
		Assert.InRange(screen.IndexOf("mask"), screen.IndexOf("titleText"), screen.IndexOf("hotspotCanvas "));
		Assert.DoesNotContain("hotspotCanvas/1", screen);
		Assert.DoesNotContain("hotspotCanvas/2", screen);
		device.Type("tap hotspotCanvas/0");
		// A second tap on the open hotspot must not close the note or redraw anything.
		Assert.Equal(screen, device.Screen());
		device.Type("tap mask");
		screen = device.Screen();
		Assert.DoesNotContain("mask", screen);
		// Closing the note clears its text, and the hidden hotspots come back.
		Assert.Contains("hotspotText TextBlock (20,201.3) \"\"", screen);
		Until(() => device.Screen().Contains("hotspotCanvas/2 Border"));
		device.Type("tap hotspotCanvas/1");
		// A drag on the mask closes the note just as a tap does.
		device.Type("drag mask 100");
		Assert.DoesNotContain("mask", device.Screen());
	}

	[Fact]
	public void A_title_wider_than_the_header_drags_within_its_bounds_and_a_short_one_stays()
	{
		var device = Loaded();
		device.Type("drag titleBackground -100");
		// A drag of -100 moves the title's left edge from 20 to -80.
		Assert.Contains("titleText TextBlock (-80,40)", device.Screen());
		// Its right edge would come inside 460, then its left edge past 20.
		device.Type("drag titleBackground -200");
		// A drag that would cross a bound is refused whole rather than clamped, so after -200 and
		// then +150 the title is still at -80.
		device.Type("drag titleBackground 150");
		Assert.Contains("titleText TextBlock (-80,40)", device.Screen());
		device.Type("swipe -200");
		Until(() => Tray(device).StartsWith("2014/12/06      2"));
		device.Type("drag titleBackground -100");
		// The red rocks title fits the header, so the same drag leaves it at 20.
		Assert.Contains("titleText TextBlock (20,29.3) \"Red rocks, Arizona \"", device.Screen());
	}
}
