// The phone's part: creates the app, hands it to the device and opens the start page; the device
// then shows the screen and takes the user's gestures from the console.
using System;
using bingpaper;
using StandIn;

var device = new Device { Out = Console.Out };
device.Start(() => new App(), app => app.Frame.Navigate(new Uri("/mainpage.xaml", UriKind.Relative)));
device.Console(Console.In);
