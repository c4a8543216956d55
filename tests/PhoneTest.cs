using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Net;
using bingpaper;
using Microsoft.Phone.Marketplace;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app the way the example does, on a device that the test drives as its user would,
/// with the archive stand-in as the HTTP proxy. Each test begins with nothing stored, in the trial.
/// </summary>
public abstract class PhoneTest
{
	protected static readonly Archive Archive = new(0);

	static PhoneTest()
	{
		Task.Run(Archive.Serve);
		HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Archive.Port);
	}

	protected PhoneTest()
	{
		Clear();
		LicenseInformation.Trial = true;
		Network(true);
	}

	/// <summary>
	/// Down, every request of the app finds no server.
	/// </summary>
	protected static void Network(bool up) => ((WebProxy)WebRequest.DefaultWebProxy).Address = new Uri("http://127.0.0.1:" + (up ? Archive.Port : 1));

	protected static void Clear()
	{
		using var store = IsolatedStorageFile.GetUserStoreForApplication();
		foreach (var file in store.GetFileNames()) store.DeleteFile(file);
	}

	protected static void Store(string file, string content)
	{
		using var store = IsolatedStorageFile.GetUserStoreForApplication();
		using var writer = new StreamWriter(store.CreateFile(file));
		writer.Write(content);
	}

	protected static string Stored(string file)
	{
		using var store = IsolatedStorageFile.GetUserStoreForApplication();
		if (!store.FileExists(file)) return null;
		using var reader = new StreamReader(store.OpenFile(file, FileMode.Open));
		return reader.ReadToEnd();
	}

	protected static Device Start(string culture = "en-US", double height = 800, int scale = 100)
	{
		var device = new Device(culture) { Height = height, Scale = scale, Pictures = Directory.CreateTempSubdirectory().FullName };
		Open(device);
		return device;
	}

	protected static void Open(Device device) => device.Start(() => new App(), app => app.Frame.Navigate(new Uri("/mainpage.xaml", UriKind.Relative)));

	/// <summary>
	/// Starts the app and waits until the first picture is shown.
	/// </summary>
	protected static Device Loaded(string culture = "en-US")
	{
		var device = Start(culture);
		Until(() => device.Told().Any(t => t.StartsWith("tray: 2014/12/07      1")));
		return device;
	}

	/// <summary>
	/// The trial's prompt behind a gesture, answered both ways: cancel opens nothing, ok opens the
	/// store's page of the app.
	/// </summary>
	protected static void CancelThenBuy(Device device, string gesture, string prompt)
	{
		device.Type(gesture);
		Assert.Equal(prompt, device.Prompt);
		device.Type("cancel");
		device.Type(gesture);
		device.Type("ok");
		Until(() => device.Told().Contains("store: details of 00000000-0000-0000-0000-000000000000"));
		Assert.Single(device.Told(), t => t.StartsWith("store:"));
	}

	protected static void Until(Func<bool> condition)
	{
		var clock = Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(clock.Elapsed < TimeSpan.FromSeconds(15), "timed out");
			Thread.Sleep(20);
		}
	}

	protected static string Tray(Device device) => device.Screen().Split('\n')[0]["tray: ".Length..];

	protected static string[] Bar(Device device) => device.Screen().Split('\n')[^1]["app bar: ".Length..].Split(" | ").Select(b => b.Trim('(', ')')).ToArray();
}
