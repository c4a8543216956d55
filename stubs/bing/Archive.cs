// Stand-in for the archive server: a small HTTP proxy on 127.0.0.1 that answers the archive's
// requests from archive.xml. Usage: bing [port], 8088 by default.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

public class Archive
{
	/// <summary>
	/// The sizes the app's settings offer.
	/// </summary>
	static readonly string[] sizes = ["240x400", "400x240", "480x800", "800x480", "720x1280", "1280x720", "768x1024", "1024x768", "768x1280", "1280x768", "768x1366", "1366x768", "1080x1920", "1920x1080"];

	/// <summary>
	/// Each market's image entries as written in archive.xml, newest day first.
	/// </summary>
	readonly Dictionary<string, string[]> markets;

	readonly TcpListener listener;

	public readonly ConcurrentQueue<string> Requests = new();

	public Archive(int port)
	{
		using var data = new StreamReader(typeof(Archive).Assembly.GetManifestResourceStream("archive.xml"));
		markets = Regex.Matches(data.ReadToEnd(), "<images mkt=\"(.*?)\">(.*?)</images>", RegexOptions.Singleline)
			.ToDictionary(m => m.Groups[1].Value.ToUpperInvariant(), m => Regex.Matches(m.Groups[2].Value, "<image>.*?</image>", RegexOptions.Singleline).Select(i => i.Value).ToArray());
		listener = new(IPAddress.Loopback, port);
		listener.Start();
	}

	public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

	public static void Main(string[] args)
	{
		var archive = new Archive(args.Length > 0 ? int.Parse(args[0]) : 8088);
		Console.WriteLine("archive stand-in on 127.0.0.1:" + archive.Port);
		archive.Serve();
	}

	public void Serve()
	{
		while (true)
		{
			var client = listener.AcceptTcpClient();
			Task.Run(() => Answer(client));
		}
	}

	/// <summary>
	/// Reads one proxied request ("GET http://host/path HTTP/1.1" and its headers) and answers it.
	/// </summary>
	void Answer(TcpClient client)
	{
		using (client)
		{
			var stream = client.GetStream();
			var reader = new StreamReader(stream, Encoding.ASCII);
			var target = new Uri(reader.ReadLine().Split(' ')[1]);
			while (reader.ReadLine() is { Length: > 0 }) { }
			Requests.Enqueue(target.ToString());
			var (status, type, body) = Reply(target);
			stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
			stream.Write(body);
		}
	}

	/// <summary>
	/// The archive gives days idx..idx+n-1 of a market, the "ROW" days for a market it lacks;
	/// a picture is served for a known urlBase at an offered size.
	/// </summary>
	(string, string, byte[]) Reply(Uri target)
	{
		if (target.Host == "www.bing.com" && target.AbsolutePath == "/HPImageArchive.aspx")
		{
			var query = HttpUtility.ParseQueryString(target.Query);
			var days = markets.GetValueOrDefault(query["mkt"].ToUpperInvariant(), markets["ROW"]);
			var xml = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><images>" + string.Concat(days.Skip(int.Parse(query["idx"])).Take(int.Parse(query["n"]))) + "</images>";
			return ("200 OK", "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(xml));
		}
		var picture = Regex.Match(target.AbsolutePath, @"^(.*)_(\d+)x(\d+)\.jpg$");
		var known = markets.Values.Any(days => days.Any(day => day.Contains("<urlBase>" + picture.Groups[1].Value + "</urlBase>")));
		if (target.Host == "s.cn.bing.net" && picture.Success && known && sizes.Contains(picture.Groups[2].Value + "x" + picture.Groups[3].Value))
		{
			return ("200 OK", "image/jpeg", Jpeg(int.Parse(picture.Groups[2].Value), int.Parse(picture.Groups[3].Value)));
		}
		return ("404 Not Found", "text/plain", []);
	}

	/// <summary>
	/// A blank grey baseline JPEG of the given size: one component, each 8x8 block coded as "no
	/// change" and "end of block", one bit each.
	/// </summary>
	static byte[] Jpeg(int width, int height)
	{
		var jpeg = new MemoryStream();
		jpeg.Write([0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0, .. Enumerable.Repeat((byte)1, 64)]);
		jpeg.Write([0xFF, 0xC0, 0, 11, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0]);
		jpeg.Write([0xFF, 0xC4, 0, 20, 0x00, 1, .. new byte[15], 0]);
		jpeg.Write([0xFF, 0xC4, 0, 20, 0x10, 1, .. new byte[15], 0]);
		jpeg.Write([0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0]);
		jpeg.Write(new byte[((width + 7) / 8 * ((height + 7) / 8) * 2 + 7) / 8]);
		jpeg.Write([0xFF, 0xD9]);
		return jpeg.ToArray();
	}
}
