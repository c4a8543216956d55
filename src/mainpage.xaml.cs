/*
 * Shows one daily wallpaper per swipe position on a horizontally scrolling canvas, fetching that
 * day's metadata and then its picture at the chosen resolution and region. A swipe changes index,
 * then loading() either reuses the cached Image or goes through loadingxml, loadingimg and
 * compled. compled, once the download reaches 100, sets the title, builds the hotspot markers and
 * re-enables the save button. imgloaded and savec.IsEnabled together act as the shared "image
 * ready" flag. The settings button builds two side panels of radio buttons once, and each choice
 * is stored and triggers a reload.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace bingpaper
{
	public partial class mainpage : PhoneApplicationPage
	{
		/// <summary>
		/// True while the settings panels are open; setclick and go toggle it.
		/// </summary>
		bool isgo = false;

		/// <summary>
		/// Left settings panel holding the resolution choices; stays null until the first settings
		/// tap builds it.
		/// </summary>
		Canvas zuo = null;

		Canvas you = null;

		/// <summary>
		/// cosb slides the panels in and gosb slides them out; both are built together with the
		/// panels.
		/// </summary>
		Storyboard cosb = null;

		Storyboard gosb = null;

		/// <summary>
		/// False while a fetch or download is running; blocks swiping and is set back to true only
		/// at the end of compled.
		/// </summary>
		bool imgloaded = false;

		/// <summary>
		/// Day position; Image i sits at x = i*480 in imageCanvas, so a canvas Left of -480*index
		/// shows it.
		/// </summary>
		int index = 0;

		/// <summary>
		/// Metadata per index; list and images are kept in step by position.
		/// </summary>
		List<BingImage> list = new List<BingImage>();

		List<Image> images = new List<Image>();

		/// <summary>
		/// Pulse storyboards; entry j animates child j of hotspotCanvas, so both are cleared and
		/// filled together.
		/// </summary>
		List<Storyboard> sbs = new List<Storyboard>();

		/// <summary>
		/// All language arrays share one index order, and readstr reads whichever array the
		/// constructor assigns to ss.
		/// </summary>
		string[] ss = new[] { "壁纸", "加载中", "保存中", "保存完成", "保存", "设置", "评价", "  分辨率", "  地区", "(默认)", "已到尽头", "是否前往商店购买正式版以保存壁纸?", "是否前往商店购买正式版以查看更多壁纸?", "反馈", "您对我们的应用满意吗？请来商店给我们好评吧~" };

		string[] ss_en = new[] { "Wallpaper", "loading", "saving", "save completed", "save", "settings", "rate", "  resolution", "  region", "(default)", "no more", "Whether to go to the store to buy the official version to save the wallpaper?", "Whether to go to the store to buy the official version to see more wallpapers?", "feedback", "Our application you satisfied? Come shop give us praise it~" };

		string[] ss_fr = new[] { "Papier Peint", "chargement", "économie", "sauver terminé", "sauver", "paramètres", "évaluer", "  résolution", "  région", "(défaut)", "pas plus", "Que ce soit pour aller au magasin pour acheter la version officielle d'économiser le papier peint?", "Que ce soit pour aller au magasin pour acheter la version officielle pour voir plus de fonds?", "réaction", "Notre application vous satisfait? Venez magasin donnons nous louons il~" };

		string[] ss_ja = new[] { "壁紙", "ローディング", "保存中", "保存完了", "保存", "設定", "評価", "  解像度", "  地域", "(あなたの)", "の終わり", "壁紙を保存するために正式版を購入するために店に行くかどうか?", "より多くの壁紙を表示するには正式版を購入する店に行くかどうか?", "フィードバック", "私たちの満足のためのアプリケーションは？それを賞賛当店に来て~" };

		string[] ss_tw = new[] { "壁紙", "載入中", "儲存中", "儲存完成", "儲存", "設定", "評價", "  解析度", "  地區", "(缺省)", "沒有更多", "是否前往商店購買正式版以保存壁紙?", "是否前往商店購買正式版以查看更多壁紙?", "反饋", "您對我們的應用滿意嗎？請來商店給我們好評吧~" };

		/// <summary>
		/// An eight-character yyyyMMdd date becomes yyyy/MM/dd, the second insert going at 7
		/// because the first one added a character; index+1 shows the position counting from 1.
		/// </summary>
		string title { get { return list[index].date.Insert(4, "/").Insert(7, "/") + "      " + (index + 1) + "      Bing " + readstr(0); } }

		/// <summary>
		/// A stored "zh-TW" stands for the "Other" choice in the region panel.
		/// </summary>
		string region = AppExtensions.ReadFromStorage("reg") == "" ? AppExtensions.region : AppExtensions.ReadFromStorage("reg");

		/// <summary>
		/// Default when nothing is stored: a screen height other than 800 gives 720x1280, while
		/// height 800 gives 480x800 at scale 100 and 768x1280 otherwise. The 'x' form matches the
		/// image URL suffix and the stored value.
		/// </summary>
		string resolution = AppExtensions.ReadFromStorage("res") == "" ? (AppExtensions.height != 800 ? "720x1280" : (AppExtensions.scale == 100 ? "480x800" : "768x1280")) : AppExtensions.ReadFromStorage("res");

		/// <summary>
		/// "Other" has no code of its own; picking it stores zh-TW.
		/// </summary>
		string[] regions = new[] { "de-DE", "en-AU", "en-CA", "en-GB", "en-US", "fr-CA", "fr-FR", "ja-JP", "pt-BR", "zh-CN", "Other" };

		public mainpage()
		{
			// zh-CN and zh-SG keep the simplified array, any fr* gives French, ja-JP gives
			// Japanese, any other zh* gives traditional, and everything else gives English. This
			// runs before any readstr call.
			ss = AppExtensions.language == "zh-CN" || AppExtensions.language == "zh-SG" ? ss : (AppExtensions.language.StartsWith("fr") ? ss_fr : (AppExtensions.language == ("ja-JP") ? ss_ja : (AppExtensions.language.StartsWith("zh") ? ss_tw : ss_en)));
			InitializeComponent();

			AppExtensions.closeidledetection();

			// The save button's IsEnabled doubles as the ready flag checked by hotspot taps.
			savec = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
			savec.Text = readstr(4);
			(ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = readstr(5);
			(ApplicationBar.Buttons[2] as ApplicationBarIconButton).Text = readstr(6);

			// The fourth app bar button is kept only for zh* languages.
			if (!AppExtensions.language.StartsWith("zh"))
			{
				ApplicationBar.Buttons.RemoveAt(3);
			}

			// First fetch, for index 0.
			loadingxml();

			// Dragging the title bar scrolls the title only when it is wider than 460, keeping its
			// Left between 460 - width and 20.
			titleBackground.ManipulationDelta += (s, e) =>
			{
				double x = 0;
				if (titleText.ActualWidth > 460)
				{
					x = titleText.Left() + e.DeltaManipulation.Translation.X;
					if (x < 20 && x > 460 - titleText.ActualWidth)
					{
						titleText.Left(x);
					}
				}
			};

			swipeCanvas.ManipulationDelta += (s, e) =>
			{
				double x = e.DeltaManipulation.Translation.X;
				// The canvas follows the finger, but at index 0 dragging right stops once Left
				// passes 120.
				if (imgloaded && !(index == 0 && (imageCanvas.Left() > 120 && x > 0)))
				{
					imageCanvas.Left(imageCanvas.Left() + x);
				}
			};

			swipeCanvas.ManipulationCompleted += (s, e) =>
			{
				if (imgloaded)
				{
					// A 70-pixel total drag changes the day. For example, at index 2 a drag of
					// +100 gives index 1 and to = -480. Moving forward from index 5 or later needs
					// validate(12), so indexes 0 to 5 are reachable in trial mode.
					double x = e.TotalManipulation.Translation.X;
					int to = 0;
					if (x > 70 && index != 0)
					{
						to = (--index) * -480;
						loading();
					}
					else if (x < -70 && (index < 5 || validate(12)))
					{
						to = (++index) * -480;
						loading();
					}
					else
					{
						to = index * -480;
					}

					// Also snaps back to the current day when the drag was too short.
					slide(to);
				}
			};

			Loaded += (s, e) =>
			{
				// Counts page loads. Past 4 without a "reviewed" entry it asks for a review, then
				// deletes the counter whatever the answer, so a declined prompt returns after five
				// more loads.
				int days = 1 + AppExtensions.ConvertTo(AppExtensions.ReadFromStorage("days"), 0);
				AppExtensions.write(days.ToString(), "days");
				if (days > 4 && !AppExtensions.exists("reviewed"))
				{
					if (MessageBoxResult.OK == MessageBox.Show(readstr(14), "", MessageBoxButton.OKCancel))
					{
						AppExtensions.write("", "reviewed");
						AppExtensions.review();
					}
					AppExtensions.DeleteStorageFile("days");
				}

			};
		}

		void slide(int to)
		{
			// Animates Canvas.Left to the target over 600 ms with a sine ease-out.
			var sb = AppExtensions.storyboard(this);
			sb.doubleanimation(imageCanvas.Left(), to, 600, "imageCanvas.(Canvas.Left)", new SineEase { EasingMode = EasingMode.EaseOut });
			sb.Begin();
		}

		void loading()
		{
			string r = "";
			BitmapImage i = null;
			// Reuses the existing image only if metadata and an Image exist for index and its URI
			// contains both the current resolution and the region code ("ROW" for zh-TW, else the
			// upper-cased code such as EN-US). Otherwise the metadata is fetched again.
			if (list.Count > index && images.Count > index && (i = images[index].Source as BitmapImage) != null && ((r = i.UriSource.ToString()).Contains(resolution)) && r.Contains(region == "zh-TW" ? "ROW" : region.ToUpper()))
			{
				loadingimg();
			}
			else
			{
				loadingxml();
			}
		}

		void loadingxml()
		{
			imgloaded = savec.IsEnabled = false;
			showprogress(1, true);

			AppExtensions.getbingbgi(index, 1, region, imgs =>
			{
				// An empty result means there are no more days. The image is cleared, index steps
				// back one, the canvas slides back, the previous day reloads and "no more" shows
				// for 2000 ms. For example, an empty index 8 leads back to index 7 at Left -3360.
				if (imgs.Count == 0)
				{
					if (images.Count > index)
					{
						images[index].Source = null;
					}
					slide(-(--index) * 480);
					loading();
					showtitle(readstr(10), 2000);
				}
				else
				{
					// Appending puts the entry at index only because index moves by one step at a
					// time.
					if (index < list.Count)
					{
						list[index] = imgs[0];
					}
					else
					{
						list.Add(imgs[0]);
					}
					loadingimg();
				}
			});
		}

		void loadingimg()
		{
			imgloaded = savec.IsEnabled = false;
			showprogress(1, true);
			// The URL ends in "_" + resolution + ".jpg", for example "_480x800.jpg".
			BitmapImage bi = AppExtensions.toimage("http://s.cn.bing.net" + list[index].uri + "_" + resolution + ".jpg");
			bi.DownloadProgress += compled;
			// Images are looked up by the name "img"+index and created once per index at x =
			// index*480.
			Image img = imageCanvas.FindName("img" + index) as Image;
			if (img == null)
			{
				img = new Image { Name = "img" + index, Width = 480, Height = AppExtensions.height, Source = bi };
				img.Left(index * 480);
				imageCanvas.Children.Add(img);
				images.Add(img);
			}
			else
			{
				img.Source = bi;
			}

			// A failed download shows a toast, with loadingimg passed as its callback.
			bi.ImageFailed += (s, e) =>
			{
				":(网络连接失败".showtoast(loadingimg);
			};

			// Only the current day and its two neighbours stay in the canvas. The others are
			// detached but stay in images.
			images.ForEachIndexed((o, i) =>
			{
				if (i == index || i == index - 1 || i == index + 1)
				{
					try
					{
						if (!imageCanvas.Children.Contains(o))
						{
							imageCanvas.Children.Add(o);
						}
					}
					catch
					{
					}
				}
				else if (imageCanvas.Children.Contains(o))
				{
					imageCanvas.Children.Remove(o);
				}
			});
		}

		void compled(object o, DownloadProgressEventArgs e)
		{
			// DownloadProgress fires repeatedly; only completion acts, and unsubscribing keeps a
			// reused BitmapImage from running this again.
			if (e.Progress == 100)
			{
				(o as BitmapImage).DownloadProgress -= compled;
				showprogress(1, false);
				titleText.Left(20);
				titleText.FontSize = 31;
				titleText.Text = list[index].name;
				// Shrinks the font in 0.05 steps until the name fits 460 or the size reaches 15;
				// from 31 that is at most 320 steps.
				while (titleText.ActualWidth > 460 && titleText.FontSize > 15)
				{
					titleText.FontSize -= .05;
				}
				// Centres the title vertically on y = 50.
				titleText.Top(50 - titleText.ActualHeight / 2);
				showtitle(title);
				hotspotCanvas.Children.Clear();
				sbs.Clear();
				// Four base corners as x,y pairs: (50,50), (290,50), (50,290) and (290,290).
				// Hotspot i adds its own offset to pair i.
				var points = new int[] { 50, 50, 290, 50, 50, 290, 290, 290 };

				list[index].HotSpots.ForEachIndexed((h, i) =>
				{
					var x = new Border
					{
						Visibility = Visibility.Collapsed,
						BorderBrush = Application.Current.Resources["PhoneForegroundBrush"] as Brush,
						Opacity = .45,
						BorderThickness = new Thickness(1.5, 1.5, 1.5, 1.5),
						RenderTransform = new ScaleTransform { CenterX = 23, CenterY = 23 },
						Child = new Rectangle { Width = 45, Height = 45, Fill = Application.Current.Resources["PhoneBackgroundBrush"] as Brush },
					};
					// Naming the ScaleTransform "hs"+i lets the pulse storyboard target
					// "hs"+i+".ScaleX".
					x.RenderTransform.SetValue(NameProperty, "hs" + i);

					x.location(points[i + i] + h.LocX, points[i + i + 1] + h.LocY);

					x.Tap += (a, b) =>
					{
						// Ignores taps while an image is still loading.
						if (!savec.IsEnabled)
						{
							return;
						}

						// When a description is already shown, a tap only pulses the marker.
						if (hotspotText.Text != "")
						{
							sbs[i].Begin();
							return;
						}

						hotspotText.Text = h.desc + h.keyword;

						// Places the text so its bottom sits 145 below the marker's top.
						hotspotText.Top(x.Top() + 145 - hotspotText.ActualHeight);

						// Covers the area between the 80-pixel title bar and the 72-pixel app bar.
						// The name "mask" lets setclick find it, and a tap or swipe on it calls
						// unload.
						var r = new Rectangle { Name = "mask", Width = 480, Height = AppExtensions.height - 80 - 72, Fill = Application.Current.Resources["PhoneBackgroundBrush"] as Brush };
						r.Top(80);
						r.Tap += unload;
						r.ManipulationCompleted += unload;
						overlayCanvas.Children.Insert(2, r);
						var ontap = AppExtensions.storyboard(r);
						ontap.doubleanimation(0, .3, 200, "mask.Opacity");

						var zoom = AppExtensions.storyboard(r);
						// titleScale, centred on hotspotText, zooms from 1 to 1.2 in 100 ms and
						// back.
						zoom.doubleanimation(1, 1.2, 100, "titleScale.ScaleX");
						zoom.doubleanimation(1, 1.2, 100, "titleScale.ScaleY");
						zoom.AutoReverse = true;
						titleScale.CenterX = hotspotText.ActualWidth / 2;
						titleScale.CenterY = hotspotText.ActualHeight / 2;
						// Hides every marker except the tapped one.
						hotspotCanvas.Children.ForEachIndexed((o, j) =>
						{
							o.visible(j == i);
						});
						sbs[i].Begin();

						ontap.Begin();
						zoom.Begin();
					};
					hotspotCanvas.Children.Add(x);

					var sb = AppExtensions.storyboard(x);
					sb.doubleanimation(1, 1.5, 170, "hs" + i + ".ScaleX");
					sb.doubleanimation(1, 1.5, 170, "hs" + i + ".ScaleY");
					sb.AutoReverse = true;
					sbs.Add(sb);
				});

				// Reveals the markers again one at a time.
				showhotspot();
				savec.IsEnabled = imgloaded = true;
			}
		}

		/// <summary>
		/// Clears the description, removes the mask and starts revealing the markers again.
		/// </summary>
		void unload(object o, object b)
		{
			hotspotText.Text = "";
			overlayCanvas.Children.Remove(o as UIElement);
			showhotspot();
		}

		void showhotspot()
		{
			// Every 170 ms it shows and pulses the first hidden marker. The timer stops when none
			// is hidden or a description is open.
			AppExtensions.CreateTimer(170, t =>
			{
				var unvisibles = hotspotCanvas.Children.Where(o => !o.visible());
				if (unvisibles.Count() > 0 && hotspotText.Text == "")
				{
					var hs = unvisibles.ElementAt(0);
					hs.visible(true);
					sbs[hotspotCanvas.Children.IndexOf(hs)].Begin();
				}
				else
				{
					t.Stop();
				}
			}, true);
		}

		string readstr(int index)
		{
			return ss[index];
		}

		void showprogress(int i, bool visible)
		{
			// Passing null to setpi when not visible removes the indicator.
			AppExtensions.setpi(this, visible ? new ProgressIndicator { Text = readstr(i), IsIndeterminate = true, IsVisible = true } : null);
		}

		void showtitle(string title, int timeout = 0)
		{
			// With a timeout, the text later reverts to the title property, not to the passed
			// text.
			var pi = new ProgressIndicator { Text = title, IsVisible = true };
			if (timeout != 0)
			{
				AppExtensions.InvokeAfter(timeout, () => { pi.Text = this.title; });
			}
			AppExtensions.setpi(this, pi);
		}

		void showtitle(int i, int timeout = 0)
		{
			showtitle(readstr(i), timeout);
		}

		/// <summary>
		/// In trial mode it offers the store and returns false whatever the answer; otherwise it
		/// returns true.
		/// </summary>
		bool validate(int i)
		{
			if (AppExtensions.istrial)
			{
				if (AppExtensions.ShowMessage(readstr(i), "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
				{
					new MarketplaceDetailTask { ContentIdentifier = "00000000-0000-0000-0000-000000000000" }.Show();
				}
				return false;
			}
			return true;
		}

		void saveclick(object s, object e)
		{
			if (!validate(11))
				return;
			showprogress(2, true);
			AppExtensions.SaveToMediaLibrary((FindName("img" + index) as Image).Source as BitmapImage, "bingwallpaper_" + list[index].date + ".jpg");
			showtitle(3, 4000);
		}

		void setclick(object s, object e)
		{
			// The panels are built on the first tap only; later taps just open or close them.
			if (zuo == null)
			{
				var height = AppExtensions.height - 80 - 72;
				zuo = new Canvas { Width = 240, Height = height };
				var zuorect = new Rectangle { Width = 240, Height = height, Opacity = .3, Fill = Application.Current.Resources["PhoneBackgroundBrush"] as Brush };
				you = new Canvas { Width = 240, Height = height };
				var yourect = new Rectangle { Width = 240, Height = height, Opacity = .3, Fill = Application.Current.Resources["PhoneBackgroundBrush"] as Brush };
				zuo.location(0, 80);
				you.location(480 - 240, 80);
				zuo.Children.Add(zuorect);
				you.Children.Add(yourect);

				var zuores = new TextBlock { Text = readstr(7) };
				var youres = new TextBlock { Text = readstr(8) };

				zuo.Children.Add(zuores);
				you.Children.Add(youres);

				// Entries use '*'. The entry matching the device scale gets the readstr(9) suffix,
				// and addresolution checks it by its closing ')' when nothing is stored.
				var resolutions = new[] { "240*400", "400*240", "480*800" + (AppExtensions.scale == 100 ? readstr(9) : ""), "800*480", "720*1280" + (AppExtensions.scale == 150 ? readstr(9) : ""), "1280*720", "768*1024", "1024*768", "768*1280" + (AppExtensions.scale == 160 ? readstr(9) : ""), "1280*768", "768*1366", "1366*768", "1080*1920", "1920*1080" };

				resolutions.ForEachIndexed((o, i) => addresolution(o, i));

				overlayCanvas.Children.Add(zuo);

				regions.ForEachIndexed((o, i) =>
				{
					// "Other" is checked when the device region isn't in the list or the stored
					// region is zh-TW.
					var regions_contains = regions.Contains(AppExtensions.region);
					var read_reg = AppExtensions.ReadFromStorage("reg");
					var x = new RadioButton
					{
						Content = o + (o == AppExtensions.region || o[0] == 'O' && !regions_contains ? readstr(9) : ""),
						IsChecked = (read_reg == "" ? regions_contains ? AppExtensions.region : "Other" : read_reg == "zh-TW" ? "Other" : read_reg) == o
					};

					x.Checked += (a, b) =>
					{
						AppExtensions.write(region = o[0] == 'O' ? "zh-TW" : o, "reg");
						loadingxml();
					};

					// Rows are 45 pixels apart on 800-high screens and 47 otherwise.
					x.Top(10 + (AppExtensions.height == 800 ? 45 : 47) * i);
					you.Children.Add(x);
				});

				overlayCanvas.Children.Add(you);

				cosb = AppExtensions.storyboard(overlayCanvas);
				gosb = AppExtensions.storyboard(overlayCanvas);

				// Each child starts off-screen at -210-(i%3+1)*60, that is -270, -330 or -390 in
				// turn, and slides to 0 for a rectangle or 10 otherwise over 700 ms. Unnamed
				// children get "zuo"+i as a target name; the right panel mirrors this with
				// positive offsets.
				zuo.Children.OfType<FrameworkElement>().ForEachIndexed((o, i) => cosb.doubleanimation(-210 - (i % 3 + 1) * 60, o is Rectangle ? 0 : 10, 700, (string.IsNullOrEmpty(o.Name) ? (o.Name = "zuo" + i) : o.Name) + ".(Canvas.left)"));
				you.Children.OfType<FrameworkElement>().ForEachIndexed((o, i) => cosb.doubleanimation(210 + (i % 3 + 1) * 60, o is Rectangle ? 0 : 10, 700, (string.IsNullOrEmpty(o.Name) ? (o.Name = "you" + i) : o.Name) + ".(Canvas.left)"));

				// gosb plays the same moves in reverse.
				zuo.Children.OfType<FrameworkElement>().ForEachIndexed((o, i) => gosb.doubleanimation(o is Rectangle ? 0 : 10, -210 - (i % 3 + 1) * 60, 700, (string.IsNullOrEmpty(o.Name) ? (o.Name = "zuo" + i) : o.Name) + ".(Canvas.left)"));
				you.Children.OfType<FrameworkElement>().ForEachIndexed((o, i) => gosb.doubleanimation(o is Rectangle ? 0 : 10, 210 + (i % 3 + 1) * 60, 700, (string.IsNullOrEmpty(o.Name) ? (o.Name = "you" + i) : o.Name) + ".(Canvas.left)"));

			}

			if (isgo)
			{
				go(null, null);
			}
			else
			{
				// Closes any open hotspot description before the panels slide in.
				if (hotspotText.Text != "")
				{
					unload(FindName("mask"), null);
				}

				// Hooking BackKeyPress makes the back key close the panels instead of leaving the
				// page.
				BackKeyPress += go;
				cosb.Begin();
				isgo = true;
			}
		}

		void go(object o, System.ComponentModel.CancelEventArgs b)
		{
			// b is null when go is called from the settings button; from the back key, cancelling
			// keeps the page.
			if (b != null)
			{
				b.Cancel = true;
			}
			BackKeyPress -= go;
			gosb.Begin();
			isgo = false;
		}

		void addresolution(string o, int i)
		{
			// With nothing stored, the suffixed default entry is checked. Otherwise the check
			// matches the stored value with 'x' turned to '*', so "720x1280" matches
			// "720*1280(default)".
			var x = new RadioButton
			{
				Content = o,
				IsChecked = AppExtensions.ReadFromStorage("res") == "" ? o.Last() == ')' : o.StartsWith(AppExtensions.ReadFromStorage("res").Replace('x', '*'))
			};

			x.Checked += (a, b) =>
			{
				// Drops the suffix and restores the 'x' form, for example "720*1280(default)"
				// becomes "720x1280".
				var replace = o.Replace('*', 'x').Split('(')[0];
				resolution = replace;
				AppExtensions.write(replace, "res");
				// Only the image reloads; the metadata for the day is kept.
				loadingimg();
			};

			x.Top(10 + (AppExtensions.height == 800 ? 45 : 47) * i);
			zuo.Children.Add(x);
		}

		void reviewclick(object s, object e)
		{
			// Writing "reviewed" stops the load-count prompt from appearing.
			AppExtensions.review();
			AppExtensions.write("", "reviewed");
		}

		void feedbackclick(object s, object e)
		{
			new MarketplaceSearchTask { SearchTerms = "Northwind Apps" }.Show();
		}
	}
}
