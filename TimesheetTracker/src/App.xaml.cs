#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BarcodeLib;
#endregion

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for App.xaml: the state every screen shares, the settings read at start
    /// and the helpers the screens call.
    /// </summary>
    public partial class App : Application
    {
        #region App - Database
        public static TST_ConnectDB.ConnectDB ConnectDB { get; set; }
        private const string DatabaseName = "TimesheetTracker.db";
        #endregion

        #region App - Signed-in account (set by LoginUC)
        public static int UserID;
        public static string Username;
        public static string FirstName;
        public static bool IsManager;
        public static bool IsLoggedIn;
        public static bool IsCanBack;
        public static bool IsChangedCompanyLogo;
        /// <summary>
        /// The registration state. Nothing can verify a serial (RegisterPopupUC refuses each one),
        /// so it stays false.
        /// </summary>
        public static bool IsActivation = false;
        public static string YourEmail = string.Empty;
        #endregion

        #region App - Program
        public static string SoftName = "TimesheetTracker";
        public static string CurrentVersion = "1.0.0";
        public static string VersionLinkApp = "https://www.timesheettracker.example/version.xml";
        public static string PurchaseLinkApp = "https://www.timesheettracker.example/";
        #endregion

        #region App - Folders
        public static string CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        public static string DatasName = "Datas";
        /// <summary>
        /// The database file and the avatars: the folder the backups zip and restore whole.
        /// </summary>
        public static string DatasDirectory = Path.Combine(CurrentDirectory, DatasName);
        public static string AvatarDirectory = Path.Combine(DatasDirectory, "Avatars");
        public static string AvatarDefault = "pack://application:,,,/Assets/Images/avatar_default.png";
        // Beside the data folder, because a restore deletes the data folder.
        public static string ManualBackupDirectory = Path.Combine(CurrentDirectory, "Backups", "Manual");
        public static string AutoBackupDirectory = Path.Combine(CurrentDirectory, "Backups", "Auto");
        public static string GoogleDriveDirectory = Path.Combine(CurrentDirectory, "GoogleDrive");
        #endregion

        #region App - Settings (setting rows)
        public static bool UsingBarcode;
        public static bool RequiredPassword;
        public static bool CheckInWithOvertime;
        public static bool ShowQuickGuide;
        public static string YourCompanyName;
        public static string DefaultUserPassword;
        public static string EmailAccount;
        public static string EmailPassword;
        public static string ClientID;
        public static string ClientSecret;

        /// <summary>
        /// The text dictionaries, in the order of App.CurrentLanguage (English, French, German,
        /// Spanish, Japanese).
        /// </summary>
        private static readonly string[] Languages = { "en", "fr", "de", "es", "ja" };
        private static ResourceDictionary LanguageDictionary;
        private static int _CurrentLanguage;
        /// <summary>
        /// Setting it swaps the merged text dictionary, so DynamicResource texts follow at once.
        /// </summary>
        public static int CurrentLanguage
        {
            get { return _CurrentLanguage; }
            set
            {
                _CurrentLanguage = value;
                ResourceDictionary language = new ResourceDictionary()
                {
                    Source = new Uri(string.Format("/TimesheetTracker;component/src/Languages/StringResources.{0}.xaml", Languages[value]), UriKind.Relative)
                };
                Current.Resources.MergedDictionaries.Remove(LanguageDictionary);
                Current.Resources.MergedDictionaries.Add(language);
                LanguageDictionary = language;
            }
        }
        #endregion

        #region App - Barcode
        public static TYPE BarcodeType = TYPE.CODE128;
        public static int BarcodeWidth;
        public static int BarcodeHeight;
        public static bool BarcodeIncludeLabel;
        public static LabelPositions BarcodeLabelPosition = LabelPositions.BOTTOMCENTER;
        public static System.Drawing.Font BarcodeLabelFont = new System.Drawing.Font("Arial", 10);
        public static System.Drawing.Color barcodeForeColor = System.Drawing.Color.Black;
        public static System.Drawing.Color barcodeBackColor = System.Drawing.Color.White;

        /// <summary>
        /// One entry per barcode type; the BarcodeType setting row holds its Encode.
        /// </summary>
        public static List<Encoding> BarcodeTypes = Enum.GetValues(typeof(TYPE)).Cast<TYPE>()
            .Select(_type => new Encoding(_type.ToString(), _type)).ToList();

        /// <summary>
        /// One entry per label position; the BarcodeLabelPosition setting row holds its Label.
        /// </summary>
        public static List<LabelPosition> BarcodeLabelPositions = Enum.GetValues(typeof(LabelPositions)).Cast<LabelPositions>()
            .Select(_position => new LabelPosition() { Position = _position, Label = _position.ToString() }).ToList();

        public class LabelPosition
        {
            public LabelPositions Position { get; set; }
            public string Label { get; set; }
        }
        #endregion

        #region App - Pages
        public static Frame MainFrame;
        public static HomePageUC HomePage;
        public static AboutAppPopupUC AboutAppPopup;
        public static PositionPageUC PositionPage;
        public static PayPeriodsPageUC PayPeriodsPage;
        public static ClockPageUC ClockPage;
        public static BackupPageUC BackupPage;
        public static ReportPageUC ReportPage;
        public static CheckWarningPageUC CheckWarningPage;
        public static EmployeePageUC EmployeePage;
        public static PersonalClockPageUC PersonalClockPage;
        public static PersonalReportPageUC PersonalReportPage;
        public static SettingsPageUC SettingsPage;
        #endregion

        /// <summary>
        /// The names are those of System.DayOfWeek; the order is the order shown.
        /// </summary>
        public enum WeekDay
        {
            Monday,
            Tuesday,
            Wednesday,
            Thursday,
            Friday,
            Saturday,
            Sunday
        }

        #region App - Start
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Directory.CreateDirectory(DatasDirectory);
            Directory.CreateDirectory(AvatarDirectory);
            Directory.CreateDirectory(ManualBackupDirectory);
            Directory.CreateDirectory(AutoBackupDirectory);
            Directory.CreateDirectory(GoogleDriveDirectory);

            // A new file gets the schema, the admin row and the setting rows.
            ConnectDB = new TST_ConnectDB.ConnectDB(Path.Combine(DatasDirectory, DatabaseName));
            ConnectDB.OpenConnection();
            LoadSettings();

            HomePage = new HomePageUC();
            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ConnectDB.CloseConnection();
        }

        private static void LoadSettings()
        {
            DataTable settings = new TST_ConnectDB.Setting().GetDatas(ConnectDB);
            foreach (DataRow row in settings.Rows)
            {
                string value = row["Value"].ToString();
                switch (row["Name"].ToString())
                {
                    case "UsingBarcode": UsingBarcode = bool.Parse(value); break;
                    case "RequiredPassword": RequiredPassword = bool.Parse(value); break;
                    case "CheckInWithOvertime": CheckInWithOvertime = bool.Parse(value); break;
                    case "ShowQuickGuide": ShowQuickGuide = bool.Parse(value); break;
                    case "YourCompanyName": YourCompanyName = value; Current.Resources["your_company_name"] = value; break;
                    case "DefaultUserPassword": DefaultUserPassword = value; break;
                    case "CurrentLanguage": CurrentLanguage = int.Parse(value); break;
                    case "EmailAccount": EmailAccount = value; break;
                    case "EmailPassword": EmailPassword = value; break;
                    case "ClientID": ClientID = value; break;
                    case "ClientSecret": ClientSecret = value; break;
                    case "BarcodeType": BarcodeType = BarcodeTypes.Find(x => x.Encode == value).Type; break;
                    case "BarcodeWidth": BarcodeWidth = int.Parse(value); break;
                    case "BarcodeHeight": BarcodeHeight = int.Parse(value); break;
                    case "BarcodeIncludeLable": BarcodeIncludeLabel = bool.Parse(value); break;
                    case "BarcodeLabelPosition": BarcodeLabelPosition = BarcodeLabelPositions.Find(x => x.Label == value).Position; break;
                    // Written with the current culture (BarcodeSettingsPopupUC), so read with it.
                    case "BarcodeLabelFontSize": BarcodeLabelFont = new System.Drawing.Font(BarcodeLabelFont.FontFamily, float.Parse(value)); break;
                }
            }
        }
        #endregion

        #region App - Helpers
        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 text: the form passwords are stored in.
        /// </summary>
        public static string MD5Hash(string _text)
        {
            return Convert.ToHexStringLower(MD5.HashData(System.Text.Encoding.UTF8.GetBytes(_text)));
        }

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC; a local (or unspecified) date is taken as local time.
        /// </summary>
        public static double ConvertToUnixTimestamp(DateTime _date)
        {
            return Math.Floor((_date.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds);
        }

        /// <summary>
        /// The local time of a Unix timestamp.
        /// </summary>
        public static DateTime ConvertFromUnixTimestamp(double _timestamp)
        {
            return DateTime.UnixEpoch.AddSeconds(_timestamp).ToLocalTime();
        }

        /// <summary>
        /// A time of day given in seconds since midnight (working shifts), e.g. "08:00:00 AM".
        /// </summary>
        public static string TimestampToTime(string _seconds)
        {
            return DateTime.Today.AddSeconds(double.Parse(_seconds, CultureInfo.InvariantCulture)).ToString("hh:mm:ss tt", new CultureInfo("en-US"));
        }

        /// <summary>
        /// The key that goes with a secret e-mail (sent to it, then typed back in the account
        /// settings and when the password is forgotten).
        /// </summary>
        public static string CreateSecretKey(string _email)
        {
            return MD5Hash(_email.Trim().ToLower()).Substring(0, 8).ToUpper();
        }

        public static bool IsInvalidEmail(string _email)
        {
            return !Regex.IsMatch(_email ?? string.Empty, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// The barcode text of an employee: the UserID with 8 digits.
        /// </summary>
        public static string FormatBarcodeString(int _userID)
        {
            return _userID.ToString("D8");
        }

        public static async Task<ImageSource> ToWPFImage(System.Drawing.Image _image)
        {
            BitmapImage bitmap = new BitmapImage();
            using (MemoryStream stream = new MemoryStream())
            {
                _image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
            }
            bitmap.Freeze();
            await Task.Delay(0);
            return bitmap;
        }
        #endregion
    }
}
