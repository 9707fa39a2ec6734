/*
 * Shows an employee's barcode and lets it be saved as an image file. GenerateBarcode encodes the
 * Barcode property into barcodeLib using the App-wide type, colours, size and label settings, then
 * displays the result. btnSave_Click writes barcodeLib's image in the format chosen in a save
 * dialog. Errors from either step appear in a NotificationPopupUC that is created inside this
 * popup on first use.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using forms = System.Windows.Forms;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for EmployeeBarcodePopupUC.xaml
    /// </summary>
    public partial class EmployeeBarcodePopupUC : UserControl
    {
        /// <summary>
        /// Created on the first error and kept, so later messages reuse the same child instead of
        /// adding another.
        /// </summary>
        private NotificationPopupUC NotificationPopupUC { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// One encoder is kept between calls, so saving writes the image from the most recent
        /// Encode.
        /// </summary>
        BarcodeLib.Barcode barcodeLib = new BarcodeLib.Barcode()
        {
            Alignment = BarcodeLib.AlignmentPositions.CENTER,
        };

        public EmployeeBarcodePopupUC()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdEmployeeBarcode.Visibility = Visibility.Collapsed;
        }

        public async void GenerateBarcode()
        {
            try
            {
                barcodeLib.IncludeLabel = App.BarcodeIncludeLabel;
                // Label position and font are applied only when labels are on; otherwise earlier
                // values stay on the encoder but no label is drawn.
                if (App.BarcodeIncludeLabel)
                {
                    barcodeLib.LabelPosition = App.BarcodeLabelPosition;
                    barcodeLib.LabelFont = App.BarcodeLabelFont;
                }
                // Any failure, such as data the chosen barcode type cannot encode, is shown as a
                // message. It is not allowed to propagate out of this async void method, where the
                // caller could not catch it.
                imgBarcode.Source = await App.ToWPFImage(barcodeLib.Encode(
                    App.BarcodeType,
                    Barcode,
                    App.barcodeForeColor,
                    App.barcodeBackColor,
                    App.BarcodeWidth,
                    App.BarcodeHeight));
            }
            catch (Exception ex)
            {
                ShowNotification(ex.Message);
            }
        }

        private async void ShowNotification(string _message)
        {
            if (NotificationPopupUC == null)
            {
                NotificationPopupUC = new NotificationPopupUC();
                // The notification is centred with a transparent background, so the barcode popup
                // stays visible behind it.
                NotificationPopupUC.grdBackground.Opacity = 0;
                NotificationPopupUC.grdBody.VerticalAlignment = VerticalAlignment.Center;
                NotificationPopupUC.grdBody.Margin = new Thickness(0);
                grdEmployeeBarcode.Children.Add(NotificationPopupUC);
            }
            NotificationPopupUC.tblContent.Text = _message;
            NotificationPopupUC.grdNotification.Visibility = Visibility.Visible;
            await Task.Delay(0);
        }

        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new forms.SaveFileDialog();
            saveFileDialog.Filter = "BMP (*.bmp)|*.bmp|GIF (*.gif)|*.gif|JPG (*.jpg)|*.jpg|PNG (*.png)|*.png|TIFF (*.tif)|*.tif";
            // FilterIndex is 1-based and follows the filter order, so 4 preselects PNG. The switch
            // below maps the index the user ends on back to a save type, so the format comes from
            // the chosen filter, not the typed extension.
            saveFileDialog.FilterIndex = 4;
            saveFileDialog.AddExtension = true;
            if (saveFileDialog.ShowDialog() == forms.DialogResult.OK)
            {
                var type = BarcodeLib.SaveTypes.UNSPECIFIED;
                switch (saveFileDialog.FilterIndex)
                {
                    case 1:
                        type = BarcodeLib.SaveTypes.BMP;
                        break;
                    case 2:
                        type = BarcodeLib.SaveTypes.GIF;
                        break;
                    case 3:
                        type = BarcodeLib.SaveTypes.JPG;
                        break;
                    case 4:
                        type = BarcodeLib.SaveTypes.PNG;
                        break;
                    case 5:
                        type = BarcodeLib.SaveTypes.TIFF;
                        break;
                }
                try
                {
                    barcodeLib.SaveImage(saveFileDialog.FileName, type);
                }
                catch (Exception ex)
                {
                    ShowNotification(ex.Message);
                    // On a failed save the popup stays open, so the user can try again.
                    return;
                }

                await Task.Delay(0);
                grdEmployeeBarcode.Visibility = Visibility.Collapsed;
                // After saving, the popup closes. If the file exists, Explorer is started with the
                // quoted path, so a name with spaces stays one argument.
                if (File.Exists(saveFileDialog.FileName))
                {
                    System.Diagnostics.Process.Start("explorer.exe", "\"" + saveFileDialog.FileName + "\"");
                }
            }
        }
    }
}
