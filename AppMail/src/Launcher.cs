/*
 * Initializes Gtk, applies one Gtk setting, shows MainWindow and enters the main loop.
 */
namespace App.Mail
{
	using Localization;

	internal class Launcher
	{
		public static void StartApplication(string[] args) {
			Gtk.Application.Init();
			Gtk.Settings.Default.SetLongProperty(StringTable.GetString227(), 1L, StringTable.GetString3());

			Gtk.Widget widget = new MainWindow();
			widget.Show();

			// Run blocks until the main loop quits.
			Gtk.Application.Run();
		}
	}
}
