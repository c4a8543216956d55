// Stand-in for the phone itself: it runs the UI thread, shows the screen as text and takes the
// user's gestures as typed lines (see Type).
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace StandIn
{
	public class Device
	{
		readonly Dispatcher dispatcher = new();

		readonly List<string> told = new();

		TaskCompletionSource<MessageBoxResult> answer;

		ProgressIndicator tray;

		Application app;

		[ThreadStatic]
		static Device current;

		/// <summary>
		/// The phone's culture (its region and UI language); null keeps the process's.
		/// </summary>
		public Device(string culture = null)
		{
			new Thread(() =>
			{
				current = this;
				if (culture != null) CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
				dispatcher.Run(e => Tell("crash: " + e));
			}) { IsBackground = true }.Start();
		}

		/// <summary>
		/// The device whose UI thread runs the caller.
		/// </summary>
		internal static Device Current => current;

		public double Height { get; init; } = 800;

		public int Scale { get; init; } = 100;

		public string Pictures { get; init; } = Path.Combine(Path.GetTempPath(), "pictures");

		public TextWriter Out { get; init; }

		/// <summary>
		/// The question a message box waits on, if any.
		/// </summary>
		public string Prompt { get; private set; }

		public bool Closed { get; private set; }

		/// <summary>
		/// Creates the application on the UI thread, gives it this device's screen, then starts it.
		/// </summary>
		public void Start<T>(Func<T> create, Action<T> start) where T : Application => Do(() =>
		{
			var app = create();
			this.app = app;
			app.Host.Content.ActualHeight = Height;
			app.Host.Content.ScaleFactor = Scale;
			start(app);
		});

		/// <summary>
		/// Runs work on the UI thread and waits until it ends or a message box waits for the user.
		/// </summary>
		public void Do(Action work)
		{
			var done = new ManualResetEventSlim();
			dispatcher.Post(_ => { try { work(); } finally { done.Set(); } }, null);
			while (!done.Wait(10) && Prompt == null) { }
		}

		public string Screen()
		{
			string screen = null;
			Do(() => screen = Draw());
			return screen;
		}

		/// <summary>
		/// What the device told its user so far: tray changes, prompts, store pages, saved pictures.
		/// </summary>
		public string[] Told()
		{
			lock (told) return told.ToArray();
		}

		public void Console(TextReader input)
		{
			Do(() => Out.WriteLine(Draw()));
			for (string line; !Closed && (line = input.ReadLine()) != null;) Type(line);
		}

		/// <summary>
		/// One line from the user: "swipe DX" (on swipeCanvas), "drag LABEL DX", "tap LABEL",
		/// "check TEXT" (a radio button), "click N" (app bar button), "back", "ok"/"cancel" (the
		/// prompt), "wait MS", "show". A label is an element's name, or its parent's label and its
		/// index ("hotspotCanvas/0"), as the screen lists it.
		/// </summary>
		public void Type(string line)
		{
			var word = line.Split(' ');
			var number = double.TryParse(word[^1], CultureInfo.InvariantCulture, out var n) ? n : 0;
			if (word[0] is "ok" or "cancel")
			{
				if (Prompt == null) return;
				Prompt = null;
				answer.SetResult(word[0] == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel);
				return;
			}
			if (word[0] == "wait") Thread.Sleep((int)number);
			Do(() =>
			{
				var page = Page;
				var shown = Visible((UIElement)page.Content).ToList();
				var touched = shown.FirstOrDefault(v => v.label == (word[0] == "swipe" ? "swipeCanvas" : word.ElementAtOrDefault(1))).element;
				switch (word[0])
				{
					case "swipe" or "drag" when touched != null: touched.Drag(number); break;
					case "tap" when touched != null: touched.RaiseTap(); break;
					case "check": shown.Select(v => v.element).OfType<RadioButton>().FirstOrDefault(r => ((string)r.Content).StartsWith(line[6..]))?.IsChecked = true; break;
					case "click" when page.ApplicationBar.Buttons[(int)number] is ApplicationBarIconButton { IsEnabled: true } button: button.RaiseClick(); break;
					case "back" when !page.Back(): Closed = true; Tell("app closed"); return;
				}
				Out?.WriteLine(Draw());
			});
		}

		internal MessageBoxResult Ask(string text)
		{
			answer = new();
			Tell("prompt: " + text);
			Prompt = text;
			return answer.Task.Result;
		}

		internal ProgressIndicator Tray
		{
			get => tray;
			set
			{
				tray = value;
				Tell("tray: " + value?.Text);
			}
		}

		internal void Tell(string line)
		{
			lock (told) told.Add(line);
			Out?.WriteLine(line);
		}

		PhoneApplicationPage Page => (PhoneApplicationPage)((Frame)app.RootVisual).Content;

		string Draw()
		{
			var page = Page;
			var screen = new StringBuilder("tray: " + tray?.Text + "\n");
			foreach (var (label, element, x, y) in Visible((UIElement)page.Content))
			{
				screen.AppendLine(FormattableString.Invariant($"{label} {element.GetType().Name} ({x:0.#},{y:0.#}) ") + element switch
				{
					TextBlock t => '"' + t.Text + '"',
					Image i => (i.Source as BitmapImage)?.UriSource.ToString(),
					RadioButton r => (r.IsChecked == true ? "(x) " : "( ) ") + r.Content,
					_ => "",
				});
			}
			var buttons = page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>();
			return screen + "app bar: " + string.Join(" | ", buttons.Select(b => b.IsEnabled ? b.Text : "(" + b.Text + ")"));
		}

		/// <summary>
		/// Each shown element on the 480-wide screen, with its label and where it is. An element
		/// with no width counts as one pixel wide.
		/// </summary>
		static IEnumerable<(string label, UIElement element, double x, double y)> Visible(UIElement e, string label = null, double x = 0, double y = 0)
		{
			if (e.Visibility == Visibility.Collapsed) yield break;
			label ??= (string)e.GetValue(FrameworkElement.NameProperty);
			x += Canvas.GetLeft(e);
			y += Canvas.GetTop(e);
			var width = e is TextBlock t ? t.ActualWidth : ((FrameworkElement)e).Width;
			if (x < 480 && x + (width > 0 ? width : 1) > 0) yield return (label, e, x, y);
			foreach (var (child, index) in e.Items.ToList().Select((c, i) => (c, i)))
			{
				foreach (var v in Visible(child, (string)child.GetValue(FrameworkElement.NameProperty) ?? label + "/" + index, x, y)) yield return v;
			}
		}
	}
}
