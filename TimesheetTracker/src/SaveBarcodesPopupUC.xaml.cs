/*
 * Exports one barcode image per user to a folder the user picks. Each image is encoded from the
 * user's formatted ID with the barcode type, colors, size and label settings held on App. It is
 * saved as a PNG named from the user's first name, last name and ID, and a progress label shows
 * the running count. After the loop the popup waits one second, hides itself and opens the folder
 * in Explorer if the folder exists.
 */
using RalreLor;
using System.Windows;
using BarcodeLib;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System;
using System.Diagnostics;
using System.IO;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for SaveBarcodesPopupUC.xaml
    /// </summary>
    public partial class SaveBarcodesPopupUC : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Must be set by the host before OK is clicked; if it is null, clicking OK does nothing
        /// beyond hiding the OK button.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<User> Users { get; set; }

        private SaveTypes SaveType { get; set; }
        private string FolderSave { get; set; }
        private int Total { get; set; }
        private int CurrentNumber { get; set; }
        /// <summary>
        /// Turns each run of one or more spaces into a single underscore, so "Ann  Marie" becomes
        /// "Ann_Marie".
        /// </summary>
        private Regex regex = new Regex("[ ]{1,}", RegexOptions.None);

        public SaveBarcodesPopupUC()
        {
            InitializeComponent();
            SaveType = SaveTypes.PNG;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdSaveBarcodes.Visibility = Visibility.Collapsed;
        }

        private async void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The OK button stays hidden even if the dialog is cancelled.
            btnOK.Visibility = Visibility.Collapsed;
            btnProcess.Content = string.Empty;

            if (Users != null)
            {
                Total = Users.Count;
                CurrentNumber = 0;
                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FolderSave = folderBrowserDialog.SelectedPath;
                    // Each user gets a new Barcode with centered alignment, so settings never
                    // carry over from one user to the next.
                    foreach (User item in Users)
                    {
                        Barcode barcode = new Barcode
                        {
                            Alignment = AlignmentPositions.CENTER
                        };
                        // Not awaited. Encoding, saving and the counter increment all run before
                        // the method's first await, and because Task.Delay(0) is already complete,
                        // the progress text also updates before the loop moves to the next user.
                        GenerateAndSaveBarcode(barcode, item);
                        
                    }
                    await Task.Delay(1000);
                    grdSaveBarcodes.Visibility = Visibility.Collapsed;
                    // Explorer is opened only if the selected folder still exists.
                    if (Directory.Exists(folderBrowserDialog.SelectedPath))
                    {
                        Process.Start("explorer.exe", folderBrowserDialog.SelectedPath);
                    }
                }
            }
        }

        private async void GenerateAndSaveBarcode(Barcode _barcode, User _user)
        {
            _barcode.IncludeLabel = App.BarcodeIncludeLabel;
            // Label position and font are applied only when labels are turned on.
            if (App.BarcodeIncludeLabel)
            {
                _barcode.LabelPosition = App.BarcodeLabelPosition;
                _barcode.LabelFont = App.BarcodeLabelFont;
            }
            // The same formatted ID is both the encoded data and part of the file name.
            string id = App.FormatBarcodeString(_user.UserID);
            // For first name "Ann Marie", last name "Lee" and a formatted ID of "00012", this
            // gives "Ann_Marie_Lee_00012.png".
            string fileName = $"{regex.Replace(_user.FirstName, "_")}_{regex.Replace(_user.LastName, "_")}_{id}.png";
            _barcode.Encode(App.BarcodeType, id, App.barcodeForeColor, App.barcodeBackColor, App.BarcodeWidth, App.BarcodeHeight);
            // SaveType is set to PNG in the constructor, which matches the ".png" extension.
            _barcode.SaveImage(Path.Combine(FolderSave, fileName), SaveType);
            CurrentNumber++;
            await Task.Delay(0);
            // Shows progress as, for example, "2/5" after the second of five users.
            btnProcess.Content = $"{CurrentNumber}/{Total}";
        }
    }
}
