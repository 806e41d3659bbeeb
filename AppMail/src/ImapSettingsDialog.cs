/*
 * Tests an IMAP login with an Aspose ImapClient and keeps the connected client and its folder list
 * for the caller. OnBtOkClicked validates five inputs. Request then copies them to public fields,
 * starts a worker thread and polls Succeeded and LastError every 100 ms, pumping GTK events and
 * mirroring StatusText into LbInfo. The worker's Login builds the client, maps the security choice
 * and lists folders as the connection test. It records an inbox name when a folder matches.
 * Success closes the dialog; failure shows LastError.
 */
namespace App.Mail {
    using System;
    using Aspose.Email.Clients.Imap;
    using Aspose.Email.Clients;
    using Gtk;
    using Gdk;
    using System.Net.Sockets;
    using Localization;

    public partial class ImapSettingsDialog : Gtk.Dialog {
        bool success = false;

        public bool Succeeded {

            get { return success; }
            set { success = value; }
        }

        private bool busy = false;

        public bool Busy {

            get { return busy; }
            set { busy = value; }
        }

        /// <summary>
        /// Set by the worker; after success it holds the client whose ListFolders call succeeded.
        /// </summary>
        private ImapClient imapClient;

        public ImapClient ImapClient {

            get { return imapClient; }
            set { imapClient = value; }
        }

        /// <summary>
        /// Inputs copied from the entries for the worker thread to read.
        /// </summary>
        public string UserName;
        public string Password;
        public string SecurityMode;
        private ImapFolderInfoCollection folders;

        public ImapFolderInfoCollection Folders {

            get { return folders; }
            set { folders = value; }
        }

        /// <summary>
        /// Table defaults; Request overwrites them with the entry values before the worker starts.
        /// </summary>
        public string Host = StringTable.GetString627();
        public string Port = StringTable.GetString628();
        /// <summary>
        /// Non-empty means the worker failed; the poll stops on it and puts it in LbInfo.
        /// </summary>
        public string LastError = StringTable.GetString3();
        /// <summary>
        /// Progress text set by the worker and copied into LbInfo on each poll round.
        /// </summary>
        public string StatusText = StringTable.GetString3();
        /// <summary>
        /// Keeps its initial value unless a folder name matches in Login.
        /// </summary>
        public string InboxName = StringTable.GetString3();


        private Gtk.VBox vbox4;
        private Gtk.VBox vbox5;
        private Gtk.Label lbservinfor;
        private Gtk.HBox hbox1;
        private Gtk.Label label1;
        private Gtk.Label label12;
        private Gtk.Entry EntServer;
        private Gtk.Label label5;
        private Gtk.HBox hbox2;
        private Gtk.Label label2;
        private Gtk.Label label13;
        private Gtk.Entry EntUsername;
        private Gtk.Label label6;
        private Gtk.HBox hbox3;
        private Gtk.Label label3;
        private Gtk.Label label14;
        private Gtk.Entry EntPassword;
        private Gtk.Label label7;
        private Gtk.HBox hbox4;
        private Gtk.Label label4;
        private Gtk.Label label8;
        private Gtk.Entry EntPort;
        private Gtk.Label label9;
        private Gtk.HBox hbox5;
        private Gtk.Label label10;
        private Gtk.Label label11;
        private Gtk.ComboBox OptionSecure;
        private Gtk.Label label15;
        private Gtk.Label LbInfo;
        private Gtk.Button BtOk;
        private Gtk.Button AddButton;

        public ImapSettingsDialog(Gtk.Window parent) {
            this.Build();
            this.TransientFor = parent;

            this.Busy = true;
            this.Succeeded = false;


        }

        private void __Showmsg(string _text) {

            MessageDialog dialog = new MessageDialog(this, Gtk.DialogFlags.Modal,
                    Gtk.MessageType.Info, Gtk.ButtonsType.Ok,
                    _text);

            dialog.Run();
            dialog.Destroy();
        }

        /// <summary>
        /// Blocks the GTK thread until the worker reports, running pending events between 100 ms
        /// sleeps. On success it closes the dialog before OnBtOkClicked resumes.
        /// </summary>
        private void Request(string _userName, string _password, string _secureopt, string _server, string _port) {

            UserName = _userName;
            Password = _password;
            SecurityMode = _secureopt;
            Host = _server;
            Port = _port;

            this.Succeeded = false;

            // Cleared so a message from a previous attempt cannot stop the new poll at once.
            LastError = string.Empty;

            new System.Threading.Thread(new System.Threading.ThreadStart(this.__RequestCallBack)).Start();

            while (this.Succeeded == false) {

                if (!string.IsNullOrEmpty(LastError)) {

                    LbInfo.Text = LastError;
                    break;
                }

                LbInfo.Text = StatusText;

                // GTK's pending events run between polls, so the dialog redraws while it waits.
                while (Gtk.Application.EventsPending()) {
                    Gtk.Application.RunIteration();
                }

                System.Threading.Thread.Sleep(100);
            }

            if (this.Succeeded == true) {

                LbInfo.Text = StatusText;

                this.OnClose();

                return;

            }

        }

        /// <summary>
        /// Worker entry point. It clears ImapClient and stores Login's result in Succeeded.
        /// </summary>
        private void __RequestCallBack() {

            try {

                this.ImapClient = null;

                this.Succeeded = Login(UserName, Password, Host, SecurityMode, Port);


            } catch {

            }

        }

        /// <summary>
        /// Any failure, including a non-numeric port rejected by int.Parse, is caught and stored in
        /// LastError behind a table prefix.
        /// </summary>
        private bool Login(string _username, string _password, string _server, string _option, string _port) {

            this.Succeeded = false;

            try {

                ImapClient = new ImapClient();

                ImapClient.Host = _server;

                ImapClient.Username = _username;

                ImapClient.Password = _password;

                ImapClient.Port = int.Parse(_port);

                // Picks the security mode from the combo text; text matching none of the five
                // table strings falls back to Auto, the same as the first option.
                if (_option == StringTable.GetString629()) {

                    ImapClient.SecurityOptions = SecurityOptions.Auto;

                } else if (_option == StringTable.GetString630()) {

                    ImapClient.SecurityOptions = SecurityOptions.None;

                } else if (_option == StringTable.GetString631()) {

                    ImapClient.SecurityOptions = SecurityOptions.SSLAuto;

                } else if (_option == StringTable.GetString632()) {

                    ImapClient.SecurityOptions = SecurityOptions.SSLExplicit;

                } else if (_option == StringTable.GetString633()) {

                    ImapClient.SecurityOptions = SecurityOptions.SSLImplicit;

                } else {

                    ImapClient.SecurityOptions = SecurityOptions.Auto;

                }

                try {
                    StatusText = StringTable.GetString634();
                    Folders = ImapClient.ListFolders();

                    // Two table hosts skip the inbox lookup. For other hosts, a folder whose
                    // lowercased name equals the table string sets InboxName, and with several
                    // matches the last one wins.
                    if (_server != StringTable.GetString635() && _server != StringTable.GetString636()) {
                        if (Folders.Count > 0) {
                            foreach (ImapFolderInfo export_folder in Folders) {
                                if (export_folder.Name.ToLower() == StringTable.GetString637()) {
                                    InboxName = export_folder.Name;
                                }
                            }
                        }
                    }

                    StatusText = StringTable.GetString638();

                    this.Succeeded = true;

                } catch (Exception Ex) {

                    LastError = StringTable.GetString639() + Ex.Message;

                    this.Succeeded = false;

                }

            } catch (Exception exc) {

                LastError = StringTable.GetString639() + exc.Message;

                this.Succeeded = false;

            }

            return this.Succeeded;

        }

        /// <summary>
        /// Checks run in field order and stop at the first empty one with its own message. The
        /// success check comes after them, so an emptied field blocks even a close after success.
        /// </summary>
        void OnBtOkClicked(object sender, EventArgs e) {

            this.Busy = false;

            if (string.IsNullOrEmpty(EntServer.Text)) {
                __Showmsg(StringTable.GetString640());
                return;
            }

            if (string.IsNullOrEmpty(EntUsername.Text)) {
                __Showmsg(StringTable.GetString588());
                return;
            }

            if (string.IsNullOrEmpty(EntPassword.Text)) {
                __Showmsg(StringTable.GetString589());
                return;
            }

            if (string.IsNullOrEmpty(EntPort.Text)) {
                __Showmsg(StringTable.GetString641());
                return;
            }

            if (string.IsNullOrEmpty(OptionSecure.ActiveText)) {
                __Showmsg(StringTable.GetString642());
                return;
            }

            if (this.Succeeded == true) {
                OnClose();
                return;
            }

            this.Succeeded = false;

            if (this.Succeeded == false) {

                // AddButton stays disabled while the blocking request runs and is re-enabled on
                // both outcomes.
                this.AddButton.Sensitive = false;

                LbInfo.Text = StringTable.GetString643();

                this.Request(EntUsername.Text, EntPassword.Text, OptionSecure.ActiveText, EntServer.Text, EntPort.Text);

                if (this.Succeeded == true) {

                    this.AddButton.Sensitive = true;

                    LbInfo.Text = StringTable.GetString644();

                    OnClose();

                    return;

                } else {

                    this.AddButton.Sensitive = true;

                    // Also shown in a box, in addition to the LbInfo text the poll already set.
                    if (string.IsNullOrEmpty(LastError) == false) {
                        __Showmsg(LastError);
                    }

                    return;
                }

            }

            this.AddButton.Sensitive = true;

            if (this.Succeeded == true) {
                OnClose();
                return;
            }

        }
    }
}
