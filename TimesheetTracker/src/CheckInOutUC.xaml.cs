/*
 * A check-in/out entry form whose input fields follow the app-wide App.UsingBarcode and
 * App.RequiredPassword flags. ShowFields sets the field visibilities only when it is called, so it
 * must be called again after those flags change. Callers read the trimmed Notes text and call
 * Clear to reset every input. The two change handlers show the password and notes placeholders
 * only while their boxes are empty.
 */
#region Using Directives

using BarcodeLib;

using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

using TST_ConnectDB;

using RalreLor;
#endregion
namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for CheckInOutUC.xaml
    /// </summary>
    public partial class CheckInOutUC : UserControl
    {
        #region CheckInOutUC - CheckInOutUC
        public CheckInOutUC()
        {
            InitializeComponent();
        }
        #endregion

        #region CheckInOutUC - Fields
        /// <summary>
        /// The barcode box replaces the username box while barcodes are used; the password box
        /// shows only while a password is required.
        /// </summary>
        public void ShowFields()
        {
            grdUsername.Visibility = App.UsingBarcode ? Visibility.Collapsed : Visibility.Visible;
            grdBarcode.Visibility = App.UsingBarcode ? Visibility.Visible : Visibility.Collapsed;
            grdPassword.Visibility = App.RequiredPassword ? Visibility.Visible : Visibility.Collapsed;
        }

        public string Notes
        {
            // The range spans the whole flow document, so text from every paragraph is joined, and
            // notes holding only whitespace or empty paragraphs read as an empty string.
            get { return new TextRange(rtbNotes.Document.ContentStart, rtbNotes.Document.ContentEnd).Text.Trim(); }
        }

        public void Clear()
        {
            txbUsername.Text = string.Empty;
            txbBarcode.Text = string.Empty;
            pwbPassword.Password = string.Empty;
            rtbNotes.Document.Blocks.Clear();
        }

        private void pwbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            tblPlaceholderPassword.Visibility = string.IsNullOrEmpty(pwbPassword.Password) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void rtbNotes_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Because Notes is trimmed, notes made only of whitespace still show the placeholder.
            tblPlaceholderNotes.Visibility = string.IsNullOrEmpty(Notes) ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
    }
}
