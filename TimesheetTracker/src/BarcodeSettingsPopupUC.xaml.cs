/*
 * Shows a live barcode preview whose size and label options feed the app-wide App barcode values,
 * and lets the user save those values or export the image. Loaded fills the boxes from App,
 * attaches the change handlers and draws the first preview. Width and height edits are debounced
 * by textChangeTimer, while label toggles redraw at once. Every redraw runs through
 * GenerateBarcode, which validates via CheckInput, writes the accepted sizes back to App and
 * encodes with the shared barcodeLib instance. btnImage_Click saves the image from that instance's
 * last Encode, and btnSave_Click writes the current App values to the settings store.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// BarcodeSettingsPopupUC.xaml 的互動邏輯
    /// </summary>
    public partial class BarcodeSettingsPopupUC : UserControl
    {
        #region parameter
        /// <summary>
        /// Created on the first save rather than at construction, then reused for later saves.
        /// </summary>
        private TST_ConnectDB.Setting Setting { get; set; }

        /// <summary>
        /// Built on the first message and kept as a child of grdBarcodeSettings, so later messages
        /// reuse one popup.
        /// </summary>
        private NotificationPopupUC NotificationPopup { get; set; }

        /// <summary>
        /// One encoder for the control's lifetime: it keeps the last encoded image, which
        /// btnImage_Click exports, so an export shows the most recent successful preview.
        /// </summary>
        private BarcodeLib.Barcode barcodeLib = new BarcodeLib.Barcode()
        {
            Alignment = BarcodeLib.AlignmentPositions.CENTER
        };

        /// <summary>
        /// Starts disabled and acts as a debounce: each keystroke restarts the one-second wait, and
        /// only a full second without typing triggers a redraw.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer textChangeTimer = new System.Windows.Threading.DispatcherTimer()
        {
            Interval = TimeSpan.FromSeconds(1),
            IsEnabled = false
        };

        /// <summary>
        /// Sample id formatted by App.FormatBarcodeString, used only to fill the preview.
        /// </summary>
        private int barcodeId = 1;
        #endregion parameter

        public BarcodeSettingsPopupUC()
        {
            InitializeComponent();
            textChangeTimer.Tick += textChangeTimer_Tick;
        }

        #region event
        void BarcodeSettings_Loaded(object sender, RoutedEventArgs e)
        {
            txbWidth.Text = App.BarcodeWidth.ToString();
            txbHeight.Text = App.BarcodeHeight.ToString();
            chkGenerateLabel.IsChecked = App.BarcodeIncludeLabel;

            // The handlers are attached after the boxes and checkbox are filled, so loading the
            // stored values neither starts the timer nor writes App.BarcodeIncludeLabel again.
            txbWidth.TextChanged += txbSize_TextChanged;
            txbHeight.TextChanged += txbSize_TextChanged;
            chkGenerateLabel.Checked += chkGenerateLabel_CheckedChanged;
            chkGenerateLabel.Unchecked += chkGenerateLabel_CheckedChanged;

            GenerateBarcode();
        }

        private async void txbSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop then Start restarts the interval from zero. For example, typing "250" with 0.3
            // s between keys gives one Tick about 1 s after the "0", not three redraws.
            textChangeTimer.IsEnabled = true;
            textChangeTimer.Stop();
            textChangeTimer.Start();

            await Task.Delay(0);
        }

        private async void chkGenerateLabel_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Takes effect app-wide at once, even if the user later closes without saving.
            App.BarcodeIncludeLabel = chkGenerateLabel.IsChecked.Value;
            GenerateBarcode();

            await Task.Delay(0);
        }

        private async void textChangeTimer_Tick(object sender, System.EventArgs e)
        {
            // Stopped first so the timer fires once per burst of typing, not every second.
            textChangeTimer.Stop();
            GenerateBarcode();

            await Task.Delay(0);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdBarcodeSettings.Visibility = Visibility.Collapsed;
        }

        private async void GenerateBarcode()
        {
            // An invalid size shows a message and skips the encode, leaving the previous image in
            // place.
            if (await CheckInput())
            {
                try
                {
                    txbBarcode.Text = App.FormatBarcodeString(barcodeId);
                    // The label position and font are only pushed when a label is wanted;
                    // otherwise the encoder keeps whatever values it last had.
                    barcodeLib.IncludeLabel = App.BarcodeIncludeLabel;
                    if (App.BarcodeIncludeLabel)
                    {
                        barcodeLib.LabelPosition = App.BarcodeLabelPosition;
                        barcodeLib.LabelFont = App.BarcodeLabelFont;
                    }
                    // The barcode text is trimmed before encoding, and App.ToWPFImage converts the
                    // encoder's result for the WPF Image. Any exception from encoding, such as a
                    // size the chosen symbology cannot fit, surfaces through the catch as a
                    // notification.
                    imgBarcode.Source = await App.ToWPFImage(barcodeLib.Encode(App.BarcodeType, txbBarcode.Text.Trim(), App.barcodeForeColor, App.barcodeBackColor, App.BarcodeWidth, App.BarcodeHeight));
                }
                catch (Exception ex)
                {
                    ShowNotification(ex.Message);
                }
            }
        }

        private async Task<bool> CheckInput()
        {
            int value = 0;
            // Blank, non-numeric and negative input are rejected; zero passes. The short-circuit
            // means TryParse only runs on non-blank text.
            if (string.IsNullOrWhiteSpace(txbWidth.Text) || !int.TryParse(txbWidth.Text.Trim(), out value) || value < 0)
            {
                ShowNotification(FindResource("barcode_width_is_invalid").ToString());
                txbWidth.Focus();
                return false;
            }
            // The width is stored before the height is checked, so with width "300" and height
            // "abc" App.BarcodeWidth becomes 300 even though false is returned.
            App.BarcodeWidth = value;

            if (string.IsNullOrWhiteSpace(txbHeight.Text) || !int.TryParse(txbHeight.Text.Trim(), out value) || value < 0)
            {
                ShowNotification(FindResource("barcode_height_is_invalid").ToString());
                txbHeight.Focus();
                return false;
            }
            App.BarcodeHeight = value;

            await Task.Delay(0);
            return true;
        }

        private async void HandledEncodeSignal(object sender, RoutedEventArgs e)
        {
            GenerateBarcode();

            await Task.Delay(0);
        }

        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each key is written with its own Update call, so an exception partway leaves the
                // earlier keys already stored.
                if (Setting == null)
                {
                    Setting = new TST_ConnectDB.Setting();
                }

                // The stored type is the Encode text of the matching App.BarcodeTypes entry, not
                // the App.BarcodeType value itself; the label position likewise stores the
                // matching entry's Label.
                Setting.Update(new RalreLor.Setting("BarcodeType", App.BarcodeTypes.Find(x => x.Type == App.BarcodeType).Encode), App.ConnectDB);
                Setting.Update(new RalreLor.Setting("BarcodeWidth", App.BarcodeWidth.ToString()), App.ConnectDB);
                Setting.Update(new RalreLor.Setting("BarcodeHeight", App.BarcodeHeight.ToString()), App.ConnectDB);
                Setting.Update(new RalreLor.Setting("BarcodeIncludeLable", App.BarcodeIncludeLabel.ToString()), App.ConnectDB);
                Setting.Update(new RalreLor.Setting("BarcodeLabelPosition", App.BarcodeLabelPositions.Find(x => x.Position == App.BarcodeLabelPosition).Label), App.ConnectDB);
                Setting.Update(new RalreLor.Setting("BarcodeLabelFontSize", App.BarcodeLabelFont.Size.ToString()), App.ConnectDB);

                // Collapses only after all six writes succeed; on any exception the popup stays
                // open and shows the message.
                this.btnClose_Click(null, null);
            }
            catch (Exception ex)
            {
                ShowNotification(ex.Message);
            }

            await Task.Delay(0);
        }

        private async void ShowNotification(string _message)
        {
            if (NotificationPopup == null)
            {
                NotificationPopup = new NotificationPopupUC();
                // Transparent background and a centred, margin-free body make the message float
                // over the settings panel instead of dimming it.
                NotificationPopup.grdBackground.Opacity = 0;
                NotificationPopup.grdBody.VerticalAlignment = VerticalAlignment.Center;
                NotificationPopup.grdBody.Margin = new Thickness(0);
                grdBarcodeSettings.Children.Add(NotificationPopup);
            }

            NotificationPopup.tblContent.Text = _message;
            NotificationPopup.grdNotification.Visibility = Visibility.Visible;

            await Task.Delay(0);
        }

        private async void btnImage_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "BMP (*.bmp)|*.bmp|GIF (*.gif)|*.gif|JPG (*.jpg)|*.jpg|PNG (*.png)|*.png|TIFF (*.tif)|*.tif";
            // FilterIndex is 1-based, so 4 preselects PNG; the switch below maps the chosen index
            // back to a BarcodeLib save type.
            saveFileDialog.FilterIndex = 4;
            saveFileDialog.AddExtension = true;

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                BarcodeLib.SaveTypes saveType = BarcodeLib.SaveTypes.UNSPECIFIED;
                switch (saveFileDialog.FilterIndex)
                {
                    case 1:
                        saveType = BarcodeLib.SaveTypes.BMP;
                        break;
                    case 2:
                        saveType = BarcodeLib.SaveTypes.GIF;
                        break;
                    case 3:
                        saveType = BarcodeLib.SaveTypes.JPG;
                        break;
                    case 4:
                        saveType = BarcodeLib.SaveTypes.PNG;
                        break;
                    case 5:
                        saveType = BarcodeLib.SaveTypes.TIFF;
                        break;
                    default:
                        break;
                }

                // Saves whatever image barcodeLib last encoded, not a fresh encode of the current
                // box values.
                barcodeLib.SaveImage(saveFileDialog.FileName, saveType);
                if (File.Exists(saveFileDialog.FileName))
                {
                    // Hands the saved file's path to explorer.exe only when the file is actually
                    // present.
                    Process.Start("explorer.exe", saveFileDialog.FileName);
                }
            }

            await Task.Delay(0);
        }
        #endregion event
    }
}
