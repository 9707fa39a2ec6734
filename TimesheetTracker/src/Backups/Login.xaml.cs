/*
 * Shows Google's sign-in page in an embedded WinForms browser and inspects the title of every page
 * that finishes loading. A denied title deletes the saved token file and closes with false. A
 * success title yields a code: the account name is cut out of the page HTML and saved to settings,
 * the code is exchanged for a token, the response text is written to the token file, and the
 * window closes with true. Any exception there is shown as a notification, and the window stays
 * open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TimesheetTracker.Class;
using TimesheetTracker.Properties;
using System.IO;
using System.Windows.Forms;
using System.Windows.Interop;

namespace TimesheetTracker.Backups
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        AuthResponse authResponse;
        System.Windows.Forms.WebBrowser webBrowser;
        /// <summary>
        /// Enum for the style of browser overlay
        /// </summary>
        public enum OverlayStyle
        {
            /// <summary>
            /// For a WPF style
            /// </summary>
            WPF,
            /// <summary>
            /// For a WinForms style
            /// </summary>
            WinForms
        }
        public Login()
            : this(OverlayStyle.WinForms)
        {
        }
        public Login(OverlayStyle style)
        {
            InitializeComponent();
            // Only the WinForms style builds a browser and subscribes to page loads, so with the
            // WPF style nothing is navigated and the window never sets a result.
            if (style == OverlayStyle.WinForms)
            {
                WebBrowserOverlay overlay = new WebBrowserOverlay(this.webBrowserPlacementTarget);
                this.webBrowser = overlay.WebBrowser;
                this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowserDocumentComplete);
                this.webBrowser.Navigate(AuthResponse.GetAuthenticationUri(TimesheetTracker.Class.Static.client_id, TimesheetTracker.Class.Static.redirect_uri));
            }
        }

        private void WebBrowserDocumentComplete(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                string title = ((System.Windows.Forms.WebBrowser)sender).DocumentTitle.ToLower();
                if (title.IndexOf("denied error=access_denied") > -1)
                {
                    if (File.Exists(Class.Static.roaming_folder + "\\" + Class.Static.store_folder + "\\" + Class.Static.tokenUser_file))
                    {
                        File.Delete(Class.Static.roaming_folder + "\\" + Class.Static.store_folder + "\\" + Class.Static.tokenUser_file);
                    }
                    this.DialogResult = false;
                }
                else if (title.IndexOf("success code=") > -1)
                {
                    string html = ((System.Windows.Forms.WebBrowser)sender).DocumentText;
                    this.webBrowser.Visible = false;
                    // Replace is case-sensitive, so this strips the prefix only when the original
                    // title starts with exactly that casing.
                    string code = this.webBrowser.DocumentTitle.Replace("Success code=", "");

                    var index = html.IndexOf("id=gbi4m1>");
                    var endIndex = index == -1 ? -1 : html.IndexOf("<", index);
                    // The length is the gap between the marker's start and the next '<', minus the
                    // marker's 10 characters: a marker at 100 and a '<' at 120 give the 10
                    // characters from 110. If the marker or the '<' after it is absent, the account
                    // is left empty.
                    var account = endIndex == -1 ? "" : html.Substring(index + "id=gbi4m1>".Length, endIndex - index - 10);
                    // Without an '@' the first marker did not yield an address, so a second marker
                    // of 12 characters is tried the same way.
                    if (account.IndexOf("@") == -1)
                    {
                        index = html.IndexOf("class=gbps2>");
                        endIndex = index == -1 ? -1 : html.IndexOf("<", index);
                        account = endIndex == -1 ? "" : html.Substring(index + "class=gbps2>".Length, endIndex - index - 12);
                    }
                    Settings.Default.StoreAccount = account;
                    Settings.Default.Save();

                    this.authResponse = AuthResponse.Exchange(code, TimesheetTracker.Class.Static.client_id, TimesheetTracker.Class.Static.client_secret, TimesheetTracker.Class.Static.redirect_uri);

                    if (!Directory.Exists(Class.Static.roaming_folder + "\\" + Class.Static.store_folder))
                    {
                        Directory.CreateDirectory(Class.Static.roaming_folder + "\\" + Class.Static.store_folder);
                    }
                    StreamWriter writer = new StreamWriter(Class.Static.roaming_folder + "\\" + Class.Static.store_folder + "\\" + Class.Static.tokenUser_file);
                    writer.WriteLine(this.authResponse.ResponseString);
                    writer.Close();

                    this.DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                Static.ShowNotification(ex.Message);
            }
        }
    }
}
