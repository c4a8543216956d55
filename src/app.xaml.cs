/*
 * Creates the navigation frame with a urimapper and shows it as the root visual once the first
 * navigation finishes.
 */
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace bingpaper;
public partial class App : Application
{
    public PhoneApplicationFrame Frame { get; private set; }
    public App() {
      InitializeComponent();
      Frame = new();
      Frame.UriMapper = new urimapper();
      Frame.Navigated += navigeted;
    }

    private void navigeted(object s, object e) {
      if (RootVisual != Frame) RootVisual = Frame;
      // Unsubscribing makes this run once, so later navigations skip this handler.
      Frame.Navigated -= navigeted;
    }
}
