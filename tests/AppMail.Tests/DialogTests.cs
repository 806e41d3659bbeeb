/*
 * Drives the conversion progress, IMAP settings and activation dialogs through real GTK widgets,
 * finding each by its Name among the dialog's descendants and pressing buttons from GLib timeouts.
 * TestStore writes small stores and runs conversions, and Answering closes message boxes while
 * recording their texts. Timeouts fire only while something turns the GTK main loop, such as a
 * dialog's Run or RunIteration, so each wait in these tests either runs the loop or is made inside
 * such a call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using App.Mail;
using Localization;
using Xunit;

namespace AppMail.Tests
{
	/// <summary>The four dialogs as Build () lays them out, run as an unlicensed copy.</summary>
	[Collection ("Gtk")]
	public class DialogTests
	{
		/// <summary>
		/// Walks the tree depth first, yielding a match before its descendants; a widget that is
		/// both a T and a container is yielded and then searched as well.
		/// </summary>
		static IEnumerable<T> All<T> (Gtk.Container container) where T : Gtk.Widget
		{
			foreach (Gtk.Widget child in container.Children) {
				if (child is T found)
					yield return found;
				if (child is Gtk.Container inner)
					foreach (T deeper in All<T> (inner))
						yield return deeper;
			}
		}

		/// <summary>
		/// Single throws when no widget of type T, or more than one, has this name, so a renamed or
		/// duplicated widget fails the test here instead of acting on the wrong one.
		/// </summary>
		static T Find<T> (Gtk.Container container, string name) where T : Gtk.Widget
		{
			return All<T> (container).Single (w => w.Name == name);
		}

		// Runs act while answering (OK) every message box opened over owner; returns their texts.
		static List<string> Answering (Gtk.Window owner, Action act)
		{
			var texts = new List<string> ();
			// Polls every 50 ms and returns true so it keeps firing until removed; it can answer
			// only while act lets the loop turn.
			uint source = GLib.Timeout.Add (50, () => {
				foreach (Gtk.Window window in Gtk.Window.ListToplevels ())
					if (window is Gtk.MessageDialog message && message.TransientFor == owner && message.Visible) {
						texts.Add (message.Text);
						message.Respond (Gtk.ResponseType.Ok);
					}
				return true;
			});
			try {
				act ();
			} finally {
				// Removing the source in finally keeps this poller from answering later tests'
				// message boxes, even when act throws.
				GLib.Source.Remove (source);
			}
			return texts;
		}

		static string TempDir ()
		{
			// A new random directory for each call keeps tests from seeing one another's files.
			return Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ())).FullName;
		}

		// ---- ConvertProgressDialog ----

		// Converts a store of four folders of 30 items (all an unlicensed copy writes per folder) to
		// one file per item under output, in the format saved with SaveOptions.DefaultMsg (the
		// slowest here, so that a click lands while the run goes on); click, if given, names the
		// button pressed as soon as the first file is written. Returns the dialog as the run left it.
		static ConvertProgressDialog Convert (string output, string click = null)
		{
			string[] folders = Enumerable.Range (0, 4).Select (i => "folder" + i).ToArray ();
			string store = TestStore.Write (Path.Combine (TempDir (), "store.pst"), 30, folders);
			return TestStore.Convert (store, StringTable.GetString80 (), output, dialog => {
				if (click != null)
					GLib.Timeout.Add (1, () => {
						// Exists is checked first because GetFiles throws on a directory that does
						// not exist yet.
						if (!Directory.Exists (output) || Directory.GetFiles (output, "*", SearchOption.AllDirectories).Length == 0)
							return true;
						Find<Gtk.Button> (dialog, click).Click ();
						return false;
					});
			});
		}

		// Files written in each folder's directory (the innermost ones).
		static int[] Counts (string output)
		{
			// Only leaf directories are counted, so a full run of four folders of 30 gives 30, 30,
			// 30, 30.
			return Directory.GetDirectories (output, "*", SearchOption.AllDirectories)
				.Where (d => Directory.GetDirectories (d).Length == 0).Select (d => Directory.GetFiles (d).Length).ToArray ();
		}

		// The status the run ends on (completed, cancelled or failed), once the GTK loop has shown it.
		static string FinalStatus (ConvertProgressDialog dialog)
		{
			Gtk.Label status = Find<Gtk.Label> (dialog, StringTable.GetString576 ());
			string[] final = { StringTable.GetString484 (), StringTable.GetString485 (), StringTable.GetString486 () };
			// Turns the loop without blocking so queued label updates land; after five seconds it
			// returns whatever the label shows and the caller's assertion fails on it.
			for (DateTime end = DateTime.Now.AddSeconds (5); !final.Contains (status.Text) && DateTime.Now < end;)
				Gtk.Application.RunIteration (false);
			return status.Text;
		}

		[Fact]
		public void AfterTheRunTheSameButtonClosesTheDialog ()
		{
			string output = Path.Combine (TempDir (), "out");
			ConvertProgressDialog dialog = Convert (output);
			Assert.Equal (Enumerable.Repeat (30, 4), Counts (output));
			Assert.Equal (StringTable.GetString486 (), FinalStatus (dialog));
			// Queued so the click happens once dialog.Run below is turning the loop.
			GLib.Timeout.Add (10, () => {
				Find<Gtk.Button> (dialog, StringTable.GetString579 ()).Click ();
				return false;
			});
			// Should the button not close it, this ends the run instead of hanging the suite.
			uint guard = GLib.Timeout.Add (5000, () => {
				dialog.Respond (Gtk.ResponseType.Cancel);
				return false;
			});
			int response = dialog.Run ();
			GLib.Source.Remove (guard);
			// DeleteEvent, not the guard's Cancel, shows the button itself closed the dialog.
			Assert.Equal ((int)Gtk.ResponseType.DeleteEvent, response);
			dialog.Destroy ();
		}

		[Fact]
		public void CancelStopsTheConversionBeforeAllItemsAreWritten ()
		{
			string output = Path.Combine (TempDir (), "out");
			ConvertProgressDialog dialog = Convert (output, StringTable.GetString579 ());
			// At least one file (the click waits for one) and fewer than all 120 (4 × 30) show the
			// cancel landed mid-run.
			Assert.InRange (Counts (output).Sum (), 1, 119);
			Assert.Equal (StringTable.GetString484 (), FinalStatus (dialog));
			dialog.Destroy ();
		}

		[Fact]
		public void ARunThatCannotWriteItsTargetEndsAsFailed ()
		{
			string store = TestStore.Write (Path.Combine (TempDir (), "store.pst"), 1, "Inbox");
			// The target sits under a directory that does not exist in the new temp folder; the
			// run is expected to end on the GetString485 status.
			ConvertProgressDialog dialog = TestStore.Convert (store, StringTable.GetString2 (), Path.Combine (TempDir (), "missing", "out"));
			Assert.Equal (StringTable.GetString485 (), FinalStatus (dialog));
			dialog.Destroy ();
		}

		[Fact]
		public void ALongStatusShowsItsFirst100Characters ()
		{
			string store = TestStore.Write (Path.Combine (TempDir (), "store.pst"), 0, "Inbox");
			// Subjects such as "0" followed by 150 x's, 151 or 152 characters long.
			for (int i = 0; i < 30; i++)
				TestStore.Add (store, "Inbox", "message", "IPM.Note", i + new string ('x', 150));
			var shown = new List<string> ();
			ConvertProgressDialog dialog = null;
			// Samples the label every millisecond while Convert runs, since passing statuses are
			// gone when it returns; nothing is recorded until the callback sets dialog.
			uint sampler = GLib.Timeout.Add (1, () => {
				if (dialog != null)
					shown.Add (Find<Gtk.Label> (dialog, StringTable.GetString576 ()).Text);
				return true;
			});
			TestStore.Convert (store, StringTable.GetString80 (), Path.Combine (TempDir (), "out"), d => dialog = d);
			GLib.Source.Remove (sampler);
			// Some sampled text must be exactly 100 characters and begin with GetString24.
			Assert.Contains (shown, text => text.Length == 100 && text.StartsWith (StringTable.GetString24 ()));
			dialog.Destroy ();
		}

		[Fact]
		public void SkipEndsOnlyTheFolderInProgress ()
		{
			string output = Path.Combine (TempDir (), "out");
			// The GetString580 button is pressed once the first file appears, so the folder then
			// in progress stops short while the other three get all 30 items.
			Convert (output, StringTable.GetString580 ()).Destroy ();
			int[] counts = Counts (output);
			Assert.Equal (4, counts.Length);
			Assert.Equal (3, counts.Count (n => n == 30));
		}

		// ---- ImapSettingsDialog ----

		// The local test server's settings (the second security item, which Login takes for
		// SecurityOptions.None), with the field numbered empty (0 server, 1 user name, 2 password,
		// 3 port, 4 security option) left empty.
		static ImapSettingsDialog ImapDialog (int empty = -1)
		{
			var dialog = new ImapSettingsDialog (null);
			string[] names = { StringTable.GetString648 (), StringTable.GetString650 (), StringTable.GetString652 (), StringTable.GetString654 () };
			string[] values = { "127.0.0.1", "appmail", "appmail", "1143" };
			// names and values pair by index: server, user name, password, port.
			for (int i = 0; i < names.Length; i++)
				Find<Gtk.Entry> (dialog, names [i]).Text = i == empty ? "" : values [i];
			Gtk.ComboBox security = Find<Gtk.ComboBox> (dialog, StringTable.GetString656 ());
			// The assertion pins index 1 to GetString630, so a reordered list fails here and not
			// at login.
			security.Active = 1;
			Assert.Equal (StringTable.GetString630 (), security.ActiveText);
			// For empty = 4 the combo is cleared after that check, leaving no security option
			// chosen.
			if (empty == 4)
				security.Active = -1;
			return dialog;
		}

		[Fact]
		public void ImapOkWithAFieldLeftEmptyShowsItsMessageAndDoesNotConnect ()
		{
			// messages[i] is the one box expected when field i is left empty, in ImapDialog's
			// numbering.
			string[] messages = { StringTable.GetString640 (), StringTable.GetString588 (), StringTable.GetString589 (), StringTable.GetString641 (), StringTable.GetString642 () };
			for (int empty = 0; empty < messages.Length; empty++) {
				ImapSettingsDialog dialog = ImapDialog (empty);
				Assert.Equal (new [] { messages [empty] }, Answering (dialog, () => Find<Gtk.Button> (dialog, StringTable.GetString658 ()).Click ()));
				Assert.Null (dialog.ImapClient);
				Assert.False (dialog.Succeeded);
				dialog.Destroy ();
			}
		}

		[Fact]
		public void ImapOkWithTheLocalServerConnectsClosesAndHandsOverTheClient ()
		{
			ImapSettingsDialog dialog = ImapDialog ();
			int response = 0;
			// The click runs inside dialog.Run; if it did not succeed, Cancel ends Run so the
			// DeleteEvent assertion fails instead of the run hanging.
			GLib.Timeout.Add (100, () => {
				Find<Gtk.Button> (dialog, StringTable.GetString658 ()).Click ();
				if (!dialog.Succeeded)
					dialog.Respond (Gtk.ResponseType.Cancel);
				return false;
			});
			Assert.Empty (Answering (dialog, () => response = dialog.Run ()));
			Assert.Equal ((int)Gtk.ResponseType.DeleteEvent, response);
			Assert.True (dialog.Succeeded);
			// The first listed folder must be found through the handed-over client.
			Assert.True (dialog.ImapClient.ExistFolder (dialog.Folders.First ().Name));
			dialog.Destroy ();
		}

		[Fact]
		public void ImapOkKeepsTheDialogDrawingWhileTheServerIsSlowAndShowsItsFailure ()
		{
			// A server that accepts the connection, says nothing and hangs up after a second.
			var listener = new TcpListener (IPAddress.Loopback, 0);
			listener.Start ();
			bool hungUp = false;
			// Accepts one connection, holds it a second without writing, then stops listening;
			// hungUp is set only after that.
			new Thread (() => {
				using (listener.AcceptTcpClient ())
					Thread.Sleep (1000);
				listener.Stop ();
				hungUp = true;
			}).Start ();
			ImapSettingsDialog dialog = ImapDialog ();
			// Port 0 let the system pick a free port; the dialog is pointed at it.
			Find<Gtk.Entry> (dialog, StringTable.GetString654 ()).Text = ((IPEndPoint)listener.LocalEndpoint).Port.ToString ();
			bool waiting = false;
			int ticks = 0;
			// Counts the GTK loop's turns while the click waits on the silent server.
			uint ticker = GLib.Timeout.Add (10, () => {
				// ticks grows only while the click is under way and the server has not hung up, so
				// a positive count means the loop kept turning during the wait.
				if (waiting && !hungUp)
					ticks++;
				return true;
			});
			List<string> messages = Answering (dialog, () => {
				waiting = true;
				Find<Gtk.Button> (dialog, StringTable.GetString658 ()).Click ();
				waiting = false;
			});
			GLib.Source.Remove (ticker);
			Assert.True (ticks > 0);
			// Exactly one message box, whose text starts with GetString639.
			Assert.StartsWith (StringTable.GetString639 (), messages.Single ());
			Assert.False (dialog.Succeeded);
			dialog.Destroy ();
		}

		// ---- ActivationDialog ----

		static (List<string> Messages, string Folder, ContactRecord License) Activate (string userName, string password)
		{
			// A new empty folder, so the test can check that nothing was written into it.
			var dialog = new ActivationDialog (null) { StorageFolder = TempDir () };
			List<Gtk.Entry> entries = All<Gtk.Entry> (dialog).ToList ();
			// The first two entries in depth-first order are taken as user name and password.
			entries [0].Text = userName;
			entries [1].Text = password;
			List<string> messages = Answering (dialog, () => Find<Gtk.Button> (dialog, StringTable.GetString678 ()).Click ());
			dialog.Destroy ();
			return (messages, dialog.StorageFolder, dialog.License);
		}

		[Fact]
		public void ActivationRefusesAnEmptyUserNameOrPassword ()
		{
			Assert.Equal (new [] { StringTable.GetString665 () }, Activate ("", "secret").Messages);
			Assert.Equal (new [] { StringTable.GetString666 () }, Activate ("user", "").Messages);
		}

		[Fact]
		public void ActivationWithoutAnAnswerShowsAMessageAndWritesNoLicence ()
		{
			var result = Activate ("user", "secret");
			Assert.Equal (new [] { StringTable.GetString673 () }, result.Messages);
			Assert.Empty (Directory.GetFileSystemEntries (result.Folder));
			// With no files written, the license not carrying the GetString54 country shows no
			// activation took place.
			Assert.NotEqual (StringTable.GetString54 (), result.License.Country);
		}
	}
}
