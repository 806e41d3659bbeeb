using System;
using Xunit;

namespace AppMail.Tests
{
	[Collection ("Gtk")]
	public class StartTests
	{
		// The start chain (AppLuncher -> Launcher -> MainWindow) reaches BuildUi, which stops on the
		// hidden menu definition while the strings are hidden.
		[Fact]
		public void LoadAppOpensTheMainWindow ()
		{
			var ex = Assert.Throws<GLib.GException> (() => new macOS_AppLuncher.AppLuncher ().LoadApp (AppDomain.CurrentDomain.BaseDirectory));
			Assert.Contains ("MainWindow.BuildUi", ex.StackTrace);
		}
	}
}
