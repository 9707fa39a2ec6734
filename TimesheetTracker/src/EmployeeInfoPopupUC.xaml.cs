/*
 * Shows one employee's details in a popup grid that the close, edit, change-password, print and
 * barcode buttons act on. Edit and Change Password both raise the bubbling Tap routed event with
 * this control as source, and a parent decides what follows; Edit first hides the grid. Print
 * reads the user from DataContext and builds an HTML profile sheet. It loads the sheet into a
 * Windows Forms WebBrowser and opens a print preview once the page has loaded. The barcode button
 * creates one nested barcode popup on first use and reuses it on later clicks.
 */
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for EmployeeInfoPopupUC.xaml
    /// </summary>
    public partial class EmployeeInfoPopupUC : UserControl
    {
        /// <summary>
        /// Created on the first barcode click and kept as a child of grdEmployeeInfo, so later
        /// clicks reuse this same instance instead of adding another child.
        /// </summary>
        private EmployeeBarcodePopupUC EmployeeBarcodePopup { get; set; }

        /// <summary>
        /// Bubbling, so handlers on any ancestor element receive it. Edit and Change Password raise
        /// this same event with this control as source, so the arguments alone don't tell the two
        /// apart.
        /// </summary>
        public static readonly RoutedEvent TapEvent = EventManager.RegisterRoutedEvent("Tap", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EmployeeInfoPopupUC));
        public event RoutedEventHandler Tap
        {
            add
            {
                this.AddHandler(EmployeeInfoPopupUC.TapEvent, value);
            }
            remove
            {
                this.RemoveHandler(EmployeeInfoPopupUC.TapEvent, value);
            }
        }

        /// <summary>
        /// Read again from DataContext on each print and used by CreateHTML; it is null when
        /// DataContext is not a RalreLor.User.
        /// </summary>
        private RalreLor.User CurrentUser { get; set; }

        public EmployeeInfoPopupUC()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Hidden, not Collapsed, so the grid keeps its layout space; nothing else is reset.
            grdEmployeeInfo.Visibility = Visibility.Hidden;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Hides the popup before raising Tap, so a handler that opens an editor finds this
            // popup already hidden.
            this.btnClose_Click(null, null);

            this.RaiseEvent(new RoutedEventArgs(TapEvent, this));
        }

        private void btnChangePassword_Click(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new RoutedEventArgs(TapEvent, this));
        }

        private async void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Taken on every click so the sheet shows whichever user is bound now. CreateHTML
            // needs this to be non-null.
            CurrentUser = this.DataContext as RalreLor.User;

            // The HTML is shown in a Windows Forms WebBrowser because its print preview dialog is
            // used; the control is never added to a window.
            var webBrowser = new System.Windows.Forms.WebBrowser();

            webBrowser.DocumentText = await CreateHTML();
            webBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
        }

        /// <summary>
        /// Opens the print preview for the WebBrowser that finished loading; the null-conditional
        /// call does nothing if the sender is another type.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            (sender as System.Windows.Forms.WebBrowser)?.ShowPrintPreviewDialog();
        }

        /// <summary>
        /// Builds one centred table: a title row, then rows that each hold two label/value pairs
        /// split by a 20px spacer cell, which is why the full-width rows span five columns. Labels
        /// come from resources through FindResource, which throws if a key is missing. Free-text
        /// user fields pass through WebUtility.HtmlEncode, so a name like O'Neil &amp; Co prints as
        /// text, not markup.
        /// </summary>
        private async Task<string> CreateHTML()
        {
            var htmlBuilder = new StringBuilder();
            htmlBuilder.Append("<html xmlns='http://www.w3.org/1999/xhtml'>");
            htmlBuilder.Append("<head>");
            htmlBuilder.Append("<meta http-equiv='Content - Type' content='text / html; charset = utf - 8' />");
            htmlBuilder.Append("<title>Order details</title>");
            htmlBuilder.Append("<style>");
            htmlBuilder.Append(".title1 {text-align:center; font-size:25px; padding-bottom:10px;}");
            htmlBuilder.Append(".info1 {text-align:right; color:#757575; font-size:14px;}");
            htmlBuilder.Append(".info2 {text-align:left; margin-left:5px; color:#212121; font-size:14px;}");
            htmlBuilder.Append(".table1 {border-collapse: collapse; margin-top:20px; width:100%;}");
            htmlBuilder.Append("td {color:#212121; font-size:12px;}");
            htmlBuilder.Append(".td1 {text-align: right; padding-right: 10px; padding-top: 15px; color:#757575; font-size: 16px;}");
            htmlBuilder.Append(".td2 {text-align: left; padding-top: 15px; color:#212121; font-size: 16px;}");
            htmlBuilder.Append("th {color:#212121; font-size:14px; text-align:left; font-weight:550; padding-bottom:10px;}");
            htmlBuilder.Append(".th1 {text-align:center;}");
            htmlBuilder.Append(".th2 {padding-left:5px;}");
            htmlBuilder.Append(".hr1 {border: 1px dashed #ababab; margin: 2px auto; border-style: none none dashed; color: #fff; background-color: #fff;}");
            htmlBuilder.Append(".p1 {font-size:13px; color:#212121; font-style:italic;}");
            htmlBuilder.Append("</style>");
            htmlBuilder.Append("</head>");
            htmlBuilder.Append("<body>");

            var timestampToDateConverter = new TimestampToDateConverter();
            htmlBuilder.Append("<table align='center'>");
            htmlBuilder.Append(string.Format("<tr><td colspan='5' class='title1'>{0}</td></tr>", this.FindResource("personal_profile").ToString()));
            htmlBuilder.Append(string.Format("<tr> <td class='td1'>{0}</td> <td class='td2'>{1}</td> <td width='20px'/> <td class='td1'>{2}</td> <td class='td2'>{3}</td> </tr>", this.FindResource("first_name").ToString(), WebUtility.HtmlEncode(CurrentUser.FirstName), this.FindResource("username").ToString(), WebUtility.HtmlEncode(CurrentUser.Username)));
            // The barcode cell shows UserID run through IdToBarcodeConverter, not the Code field.
            htmlBuilder.Append(string.Format("<tr> <td class='td1'>{0}</td> <td class='td2'>{1}</td> <td width='20px'/> <td class='td1'>{2}</td> <td class='td2'>{3}</td> </tr>", this.FindResource("last_name").ToString(), WebUtility.HtmlEncode(CurrentUser.LastName), this.FindResource("barcode").ToString(), new IdToBarcodeConverter().Convert(CurrentUser.UserID, null, null, null)));
            // The password cell always shows five asterisks, whatever the stored value.
            htmlBuilder.Append(string.Format("<tr> <td class='td1'>{0}</td> <td class='td2'>{1}</td> <td width='20px'/> <td class='td1'>{2}</td> <td class='td2'>{3}</td> </tr>", this.FindResource("gender").ToString(), WebUtility.HtmlEncode(CurrentUser.GenderName), this.FindResource("password").ToString(), "*****"));
            // Birthday is held as a timestamp and turned into date text by
            // TimestampToDateConverter.
            htmlBuilder.Append(string.Format("<tr> <td class='td1'>{0}</td> <td class='td2'>{1}</td> <td width='20px'/> <td class='td1'>{2}</td> <td class='td2'>{3}</td> </tr>", this.FindResource("birthday").ToString(), timestampToDateConverter.Convert(CurrentUser.Birthday, null, null, null), this.FindResource("position").ToString(), WebUtility.HtmlEncode(CurrentUser.PositionName)));
            // Rates and the two flags below go into string.Format without encoding, so they print
            // in the current culture's number and bool text.
            htmlBuilder.Append(string.Format("<tr> <td class='td1'>{0}</td> <td class='td2'>{1}</td> <td width='20px'/> <td class='td1'>{2}</td> <td class='td2'>{3}</td> </tr>", this.FindResource("phone").ToString(), WebUtility.HtmlEncode(CurrentUser.Phone), this.FindResource("hrs_rate").ToString(), CurrentUser.HrsRate));
            htmlBuilder.Append(string.Format("<tr> <td class='td1'>{0}</td> <td class='td2'>{1}</td> <td width='20px'/> <td class='td1'>{2}</td> <td class='td2'>{3}</td> </tr>", this.FindResource("email").ToString(), WebUtility.HtmlEncode(CurrentUser.Email), this.FindResource("overtime_rate").ToString(), CurrentUser.OvertimeRate));
            htmlBuilder.Append(string.Format("<tr> <td class='td1'>{0}</td> <td class='td2'>{1}</td> <td width='20px'/> <td class='td1'>{2}</td> <td class='td2'>{3}</td> </tr>", this.FindResource("city").ToString(), WebUtility.HtmlEncode(CurrentUser.City), this.FindResource("payee_type").ToString(), WebUtility.HtmlEncode(CurrentUser.PayeeTypeName)));
            htmlBuilder.Append(string.Format("<tr> <td class='td1'>{0}</td> <td class='td2'>{1}</td> <td width='20px'/> <td class='td1'>{2}</td> <td class='td2'>{3}</td> </tr>", this.FindResource("state").ToString(), WebUtility.HtmlEncode(CurrentUser.State), this.FindResource("is_active").ToString(), CurrentUser.IsActive));
            htmlBuilder.Append(string.Format("<tr> <td class='td1'>{0}</td> <td class='td2'>{1}</td> <td width='20px'/> <td class='td1'>{2}</td> <td class='td2'>{3}</td> </tr>", this.FindResource("zipcode").ToString(), WebUtility.HtmlEncode(CurrentUser.Zipcode), this.FindResource("use_default_working_time").ToString(), CurrentUser.UseDefaultWorkingTime));
            htmlBuilder.Append(string.Format("<tr><td colspan='5' class='td2' style='text-align:center;'>{0}</td></tr>", WebUtility.HtmlEncode(CurrentUser.Address)));
            htmlBuilder.Append("</table>");

            htmlBuilder.Append("</body>");
            htmlBuilder.Append("</html>");

            // Task.Delay(0) returns an already completed task, so this await continues at once and
            // the method runs synchronously.
            await Task.Delay(0);
            return htmlBuilder.ToString();
        }

        private async void btnBarcode_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's Content supplies the barcode text, so this handler expects the
            // sender to be a Button that has content.
            var btnBarcode = sender as Button;

            if(EmployeeBarcodePopup == null)
            {
                EmployeeBarcodePopup = new EmployeeBarcodePopupUC();
                // Made fully transparent, once at creation, so this popup's own grid stays visible
                // behind the barcode panel.
                EmployeeBarcodePopup.grdBackground.Opacity = 0;
                grdEmployeeInfo.Children.Add(EmployeeBarcodePopup);
            }

            EmployeeBarcodePopup.Barcode = btnBarcode.Content.ToString();
            // Barcode is assigned first, and GenerateBarcode runs on every click, so the reused
            // popup is refreshed for the current value.
            EmployeeBarcodePopup.GenerateBarcode();
            EmployeeBarcodePopup.grdEmployeeBarcode.Visibility = Visibility.Visible;

            await Task.Delay(0);
        }
    }
}
