namespace macOS_AppLuncher
{
	/// <summary>
	/// Starts the program from the application's base directory: hands over to the GTK launcher,
	/// which blocks until the program quits.
	/// </summary>
	public class AppLuncher
	{
		public void LoadApp (string appResource)
		{
			App.Mail.Launcher.StartApplication (new string[] { appResource });
		}
	}
}
