/*
 * These tests check rating, which is button 2, and feedback, which is button 3. They also check
 * the review prompt that comes on every fifth start of one device.
 */
using StandIn;
using Xunit;

public class StoreTests : PhoneTest
{
	[Fact]
	public void Rate_opens_the_review_page_and_feedback_a_store_search()
	{
		var device = Start("zh-CN");
		device.Type("click 2");
		// Rating stores "reviewed", which stops later review prompts.
		Assert.NotNull(Stored("reviewed"));
		device.Type("click 3");
		Assert.Equal(["store: review", "store: search Northwind Apps"], device.Told().Where(t => t.StartsWith("store:")));
	}

	[Fact]
	public void Every_fifth_start_asks_for_a_review_until_one_is_given()
	{
		var device = new Device("en-US");
		// The same device opens 15 times; the prompt is cancelled at start 5 and accepted at start
		// 10.
		var prompts = Enumerable.Range(1, 15).Select(start =>
		{
			Open(device);
			var prompt = device.Prompt;
			device.Type(start == 5 ? "cancel" : "ok");
			Until(() => device.Prompt == null);
			return prompt;
		}).ToArray();
		Assert.Equal(Enumerable.Range(1, 15).Select(start => start is 5 or 10 ? "Our application you satisfied? Come shop give us praise it~" : null), prompts);
		// Only the accepted prompt at start 10 opens the store.
		Assert.Single(device.Told(), t => t.StartsWith("store:"));
		Assert.NotNull(Stored("reviewed"));
	}
}
