/*
 * Static extension helpers for a Windows Phone app: culture, screen and license queries,
 * DispatcherTimer scheduling, Canvas positioning and Storyboard animation, isolated-storage text
 * files, and a download-and-parse path for an image archive. getbingbgi calls getstring, and the
 * WebClient callback cuts the returned XML text into BingImage objects with HotSpot lists before
 * handing them to the caller. showtoast builds a sliding banner on the current page's root Canvas
 * using location, storyboard and doubleanimation, and reschedules itself through InvokeAfter until
 * such a page exists. Network and download failures feed back into showtoast, so touching the
 * toast can rerun a failed request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;
using Microsoft.Phone.Controls;
using System.Net;

namespace bingpaper
{
    internal static class AppExtensions
    {

        /// <summary>
        /// region reads the formatting culture and language reads the UI culture; both return
        /// culture names such as en-US.
        /// </summary>
        public static string region
        {
            get
            {
                return System.Globalization.CultureInfo.CurrentCulture.Name;
            }
        }
        public static string language
        {
            get
            {
                return System.Globalization.CultureInfo.CurrentUICulture.Name;
            }
        }
        public static double height
        {
            get
            {
                return Application.Current.Host.Content.ActualHeight;
            }
        }

        /// <summary>
        /// ScaleFactor is an integer percentage, for example 150 for a 1.5x display.
        /// </summary>
        public static int scale
        {
            get
            {
                return Application.Current.Host.Content.ScaleFactor;
            }
        }

        /// <summary>
        /// A new LicenseInformation is built on each read, so the trial state is queried every time
        /// rather than cached.
        /// </summary>
        public static bool istrial
        {
            get
            {
                return new LicenseInformation().IsTrial();
            }
        }

        /// <summary>
        /// Reading this property has a side effect: when no network is available it also shows an
        /// error toast before returning false.
        /// </summary>
        public static bool checknetwork
        {
            get
            {
                var b = NetworkInterface.GetIsNetworkAvailable();
                if (!b)
                {
                    ":(网络连接失败".showtoast();
                }
                return b;
            }
        }

        public static DispatcherTimer CreateTimer(this int interval, Action<DispatcherTimer> todo, bool isEnabled = false)
        {
            //计时器
            var tmr = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(interval) };
            tmr.Tick += delegate
            {
                todo(tmr);
            };
            if (isEnabled) tmr.Start();
            return tmr;
        }

        public static void InvokeAfter(this int timeout, Action todo)
        {
            DispatcherTimer tmr = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(timeout) };
            tmr.Tick += delegate
            {
                try
                {
                    tmr.Stop();
                    todo();
                }
                catch
                {
                    timeout.InvokeAfter(todo);
                }

            };
            tmr.Start();
        }
        
        /// <summary>
        /// Each call adds a distinct entry to the element's resources under a fresh GUID key, so
        /// repeated calls on the same element never collide.
        /// </summary>
        public static Storyboard storyboard(this FrameworkElement e)
        {
            var sb = new Storyboard();
            e.Resources.Add(Guid.NewGuid().ToString(), sb);
            return sb;
        }
                
        public static Point location(this UIElement element, double x, double y) { return element.location(new Point(x, y)); }

        /// <summary>
        /// With no point it reads Canvas.Left and Canvas.Top. With a point it sets both attached
        /// properties and returns the point. These only take effect for children of a Canvas.
        /// </summary>
        public static Point location(this UIElement element, Point? point = null)
        {
            if (point == null)
            {
                return new Point(Canvas.GetLeft(element), Canvas.GetTop(element));
            }
            else
            {
                element.Left(point.Value.X);
                element.Top(point.Value.Y);
                return point.Value;
            }
        }

        /// <summary>
        /// Acts as both getter and setter: a null x reads Canvas.Left, and a value sets it and is
        /// returned, so the call can be used inside expressions.
        /// </summary>
        public static double Left(this UIElement element, double? x = null)
        {
            if (x == null)
            {
                return Canvas.GetLeft(element);
            }
            else
            {
                Canvas.SetLeft(element, x.Value);
                return x.Value;
            }
        }

        public static double Top(this UIElement element, double? y = null)
        {
            if (y == null)
            {
                return Canvas.GetTop(element);
            }
            else
            {
                Canvas.SetTop(element, y.Value);
                return y.Value;
            }
        }

        /// <summary>
        /// target has the form name.property: the text before the first dot becomes the target name
        /// and the rest becomes the property path. For example, toast0.(Canvas.Left) gives toast0
        /// and (Canvas.Left). target must contain a dot, otherwise IndexOf returns -1 and Remove
        /// throws. during is in milliseconds.
        /// </summary>
        public static DoubleAnimation doubleanimation(this Storyboard sb, double from, double to, double during, string target, EasingFunctionBase easingFunc = null)
        {
            var d = new DoubleAnimation();
            d.From = from;
            d.To = to;
            d.Duration = new Duration(TimeSpan.FromMilliseconds(during));
            d.EasingFunction = easingFunc;
            var i = target.IndexOf('.');
            Storyboard.SetTargetName(d, target.Remove(i));
            Storyboard.SetTargetProperty(d, new PropertyPath(target.Substring(i + 1)));
            sb.Children.Add(d);
            return d;
        }

        /// <summary>
        /// Adds a 480-wide accent-coloured banner to the page's Canvas and slides it in. With no
        /// action it dismisses itself after 4 seconds unless touched. With an action, touching it
        /// runs the action and then dismisses it.
        /// </summary>
        public static void showtoast(this object obj, Action action = null)
        {
            Canvas parent;
            try
            {
                // Throws while no page with a Canvas root is shown yet, for example during startup;
                // the catch then retries in 900 ms.
                parent = (Canvas)((Application.Current.RootVisual as PhoneApplicationFrame).Content as PhoneApplicationPage).Content;
            }
            catch
            {
                900.InvokeAfter(() => obj.showtoast(action));
                return;
            }
            TextBlock tb = new TextBlock()
            {
                Text = obj.ToString(),
                FontSize = 21,
                Width = 478,
                TextWrapping = TextWrapping.Wrap

            };
            
            // The text sits 5 px in and 13 px down, and the toast height is 35 plus the text
            // block's ActualHeight as read here.
            tb.location(5, 13);
            var toast = new Canvas()
            {
                Name = "toast",
                Width = 480,
                Height = 35 + tb.ActualHeight,
                Background = Application.Current.Resources["PhoneAccentBrush"] as Brush
            };
            toast.Left(-481);
            // Animations find their target by name, so each toast needs a name unique in the page.
            // The loop tries toast, toast0, toast1 and so on until FindName returns null; with
            // toast and toast0 already shown, the new one becomes toast1.
            var index = 0;
            while (parent.FindName(toast.Name) != null)
            {
                toast.Name = "toast" + index;
                index++;
            }
            toast.Children.Add(tb);
            // Exit animation: moves the toast 81 px right of its current position and fades it to
            // 0.2 over 200 ms, then removes it from the Canvas.
            Action die = delegate
            {
                var disapper = toast.storyboard();

                disapper.doubleanimation(toast.Left(), toast.Left() + 81, 200, toast.Name + ".(Canvas.Left)");
                disapper.doubleanimation(1, 0.2, 200, toast.Name + ".Opacity");
                disapper.Completed += delegate
                {
                    parent.Children.Remove(toast);
                };
                disapper.Begin();


            };
            // Any touch sets this flag, and the 4-second auto-dismiss checks it, so a touched
            // toast is left for ManipulationCompleted to close.
            var taped = false;
            toast.ManipulationStarted += delegate
            {
                taped = true;
            };
            // Dragging follows horizontal movement only, and only while the new left edge stays at
            // 0 or more, so the toast can be pushed right but never left of its resting place.
            toast.ManipulationDelta += delegate(object s, ManipulationDeltaEventArgs e)
            {
                var x = toast.Left() + e.DeltaManipulation.Translation.X;
                if (x >= 0) toast.location(x, toast.Top());
            };
            // The end of any manipulation, even a plain tap, runs the action if one was given and
            // then dismisses the toast.
            toast.ManipulationCompleted += delegate
            {
                if (action != null)
                    action();
                die();
            };
            if (action == null)
                4000.InvokeAfter(delegate
                {
                    if (!taped)
                        die();
                });
            parent.Children.Add(toast);

            // Entrance animation: slides from -81 to 0 while fading from 0.3 to 1 over 200 ms. The
            // toast is added to the Canvas first, so the name target can be found.
            var sb = toast.storyboard();

            sb.doubleanimation(-81, 0, 200, toast.Name + ".(Canvas.Left)");
            sb.doubleanimation(0.3, 1, 200, toast.Name + ".Opacity");
            sb.Begin();
        }

        /// <summary>
        /// CreateFile replaces any existing file at path, so every write overwrites the whole
        /// content.
        /// </summary>
        public static void write(this string content, string path = "config")
        {
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream fileStream = isoStore.CreateFile(path))
                {
                    using (var writer = new StreamWriter(fileStream))
                    {
                        writer.Write(content);
                    }
                }
            }
        }

        /// <summary>
        /// An empty path maps to config, the same default that write uses. OpenOrCreate creates a
        /// missing file empty, so the call returns an empty string instead of throwing.
        /// </summary>
        public static string ReadFromStorage(this string path)
        {
            if (path == "") path = "config";
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream fileStream = isoStore.OpenFile(path, FileMode.OpenOrCreate))
                {
                    using (var reader = new StreamReader(fileStream))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        public static bool exists(this string path)
        {
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return isoStore.FileExists(path);
            }
        }

        /// <summary>
        /// Does nothing when the file is absent.
        /// </summary>
        public static void DeleteStorageFile(this string path)
        {
            if (path.exists())
                using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    isoStore.DeleteFile(path);
                }
        }

        /// <summary>
        /// A null b only reads the state; true shows the element and false collapses it. Returns
        /// whether the element is visible after any change.
        /// </summary>
        public static bool visible(this UIElement e, bool? b = null)
        {
            if (b != null)
                e.Visibility = b == true ? Visibility.Visible : Visibility.Collapsed;
            return e.Visibility == Visibility.Visible;
        }

        public static void review()
        {
            new MarketplaceReviewTask().Show();
        }

        public static MessageBoxResult ShowMessage(this object obj, string caption = "", MessageBoxButton button = MessageBoxButton.OK)
        {
            return MessageBox.Show(obj.ToString(), caption, button);
        }

        /// <summary>
        /// A null sequence does nothing; otherwise the callback gets each item with its zero-based
        /// position.
        /// </summary>
        public static void ForEachIndexed<T>(this IEnumerable<T> arr, Action<T, int> action)
        {
            if (arr != null)
                for (int i = 0; i < arr.Count(); i++)
                    action(arr.ElementAt(i), i);
        }

        /// <summary>
        /// Re-encodes the image as JPEG at its pixel size with quality 100, then saves the memory
        /// buffer to the picture library under name.
        /// </summary>
        public static void SaveToMediaLibrary(this BitmapImage img, string name)
        {
            var ms = new MemoryStream();
            (new WriteableBitmap(img)).SaveJpeg(ms, img.PixelWidth, img.PixelHeight, 0, 100);
            new MediaLibrary().SavePicture(name, ms.GetBuffer());
            ms.Close();
        }

        /// <summary>
        /// Any failure, including a network error surfaced through e.Result, shows a toast that
        /// starts the same download again once touched.
        /// </summary>
        public static void getstring(this string uri, Action<string> action = null)
        {
            var wc = new WebClient();
            // With a null action no handler is attached, so the download still runs but its result
            // is discarded.
            if (action != null)
                wc.DownloadStringCompleted += delegate(object s, DownloadStringCompletedEventArgs e)
                {
                    try
                    {
                        // e.Result throws when the download failed, which sends errors into the
                        // catch.
                        action(e.Result);
                    }
                    catch (Exception)
                    {
                        ":(网络连接失败".showtoast(() => uri.getstring(action));
                    }
                };
            wc.DownloadStringAsync(new Uri(uri));
        }

        /// <summary>
        /// The reply is handled as plain text, not parsed as XML. Splitting on the four opening
        /// tags and skipping the text before the first gives four chunks per image, each starting
        /// with that tag's content.
        /// </summary>
        public static void getbingbgi(int idx, int n, string mkt, Action<List<BingImage>> action)
        {
            ("http://www.bing.com/HPImageArchive.aspx?idx=" + idx + "&n=" + n + "&mkt=" + mkt).getstring(s =>
            {
                var res = s.Split(new string[] { "<enddate>", "<urlBase>", "<copyright>", "<hotspots" }, StringSplitOptions.None).Skip(1);
                var list = new List<BingImage>();
                for (int i = 0; i < res.Count(); i += 4)
                {
                    var image = new BingImage();
                    // For example, a chunk /u1</urlBase>... is cut at its first '<', leaving /u1.
                    image.date = res.ElementAt(i).Remove(res.ElementAt(i).IndexOf('<'));
                    image.uri = res.ElementAt(i + 1).Remove(res.ElementAt(i+1).IndexOf('<'));
                    image.name = res.ElementAt(i + 2).Split('(', '<')[0];
                    var tmp = res.ElementAt(i + 3);
                    // The fourth chunk follows '<hotspots'. A '/' next means a self-closing empty
                    // element, and HotSpots stays null. Otherwise the body is split the same way
                    // into groups of desc, query, LocX and LocY.
                    if (tmp[0] != '/')
                    {
                        var hs = tmp.Split(new string[] { "<desc>", "<query>", "<LocX>", "<LocY>" }, StringSplitOptions.None).Skip(1);
                        image.HotSpots = new List<HotSpot>();
                        for (int j = 0; j < hs.Count(); j += 4)
                        {
                            image.HotSpots.Add(new HotSpot()
                            {
                                desc = hs.ElementAt(j).Remove(hs.ElementAt(j).IndexOf('<')),
                                keyword = hs.ElementAt(j+1).Remove(hs.ElementAt(j+1).IndexOf('<')),
                                LocX = hs.ElementAt(j + 2).Remove(hs.ElementAt(j + 2).IndexOf('<')).ConvertTo<int>(),
                                LocY = hs.ElementAt(j + 3).Remove(hs.ElementAt(j + 3).IndexOf('<')).ConvertTo<int>()
                            });
                        }
                    }
                    list.Add(image);
                }
                action(list);

            });
        }

        public static void setpi(this Page page, ProgressIndicator pi)
        {
            SystemTray.SetProgressIndicator(page,pi);
        }

        /// <summary>
        /// Disabling idle detection keeps the app running under the lock screen; any exception from
        /// the setting is ignored.
        /// </summary>
        public static void closeidledetection()
        {
            try
            {
                PhoneApplicationService.Current.ApplicationIdleDetectionMode = IdleDetectionMode.Disabled;
            }
            catch { }
        }

        /// <summary>
        /// Uses Convert.ChangeType with a null format provider. Any failure, such as null for a
        /// value type or abc for int, returns def, which defaults to default(T) (0 for int).
        /// </summary>
        public static T ConvertTo<T>(this object obj, T def = default(T))
        {
            try
            {
                return (T)Convert.ChangeType(obj, typeof(T), null);
            }
            catch
            {
                return def;
            }
            
        }

        /// <summary>
        /// RelativeOrAbsolute lets both package-relative paths and full URLs be used.
        /// </summary>
        public static BitmapImage toimage(this string path)
        {
            return new BitmapImage() { UriSource = new Uri(path, UriKind.RelativeOrAbsolute) };
        }

        
    }
}
