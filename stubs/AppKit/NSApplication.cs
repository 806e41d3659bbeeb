// Stand-in for Xamarin.Mac's AppKit: macOS is a host that can't be had here. Init only lets
// the start in Main run on; GTK does the windowing.
namespace AppKit
{
	public static class NSApplication
	{
		public static void Init ()
		{
		}
	}
}
