/*
 * Maps a bound value to an avatar image. The value's text names a PNG file in App.AvatarDirectory,
 * which is loaded when it exists; otherwise the image at App.AvatarDefault is used. A loaded file
 * is read fully into memory and then frozen, so the file is not kept open and the image can be
 * shared across threads.
 */
#region Using Directives

using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
#endregion
namespace TimesheetTracker
{
    public class UserIDToBitmapImageConverter : IValueConverter
    {
        #region UserIDToBitmapImageConverter - Convert
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            string _avatarName = value.ToString();
            string _filePath = string.Format("{0}/{1}.png", App.AvatarDirectory, _avatarName);
            if (File.Exists(_filePath))
            {
                BitmapImage _bitmap = new BitmapImage();
                using (var _stream = File.OpenRead(_filePath))
                {
                    var _source = new BitmapImage();
                    _source.BeginInit();
                    // With OnLoad, EndInit reads the whole stream at once, and that is what allows
                    // the stream to be closed right afterwards.
                    _source.CacheOption = BitmapCacheOption.OnLoad;
                    _source.StreamSource = _stream;
                    _source.EndInit();
                    //--Give the value to BitmapImage
                    _bitmap = _source;

                    //--Colse the stream
                    _stream.Close();
                    _source.Freeze();
                }
                return _bitmap;
            }
            else
            {
                // App.AvatarDefault must be an absolute URI string, or the Uri constructor throws.
                return new BitmapImage(new System.Uri(App.AvatarDefault, System.UriKind.Absolute));
            }
        }
        #endregion

        #region UserIDToBitmapImageConverter - ConvertBack
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
