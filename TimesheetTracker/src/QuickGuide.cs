/*
 * Holds the state of one page in a paged guide: its 1-based page number, the UserControl shown for
 * it, whether it is the selected page, and the brushes and Button that show that state. Each
 * property setter raises a change notification only when the new value differs from the stored
 * one. Assigning ButtonPage makes the button's DataContext this instance and applies a shared
 * application style, so the button's click handler can get back to its page. The popup that owns
 * these objects changes IsFocus, Background and Foreground together whenever the selected page
 * changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TimesheetTracker
{
    public class QuickGuide : PropertyChangedBase
    {
        private bool _IsFocus;
        /// <summary>
        /// Marks the selected page; the popup finds the current page by searching for the one
        /// instance where this is true.
        /// </summary>
        public bool IsFocus
        {
            get
            {
                return _IsFocus;
            }
            set
            {
                if (_IsFocus != value)
                {
                    _IsFocus = value;
                    OnPropertyChanged("IsFocus");
                }
            }
        }

        private int _NumPage;
        /// <summary>
        /// The popup's arrow logic treats this as list index plus one, so page N must sit at index
        /// N-1.
        /// </summary>
        public int NumPage
        {
            get
            {
                return _NumPage;
            }
            set
            {
                if (_NumPage != value)
                {
                    _NumPage = value;
                    OnPropertyChanged("NumPage");
                }
            }
        }

        private UserControl _GuidePage;
        /// <summary>
        /// The content the popup shows when this page is selected.
        /// </summary>
        public UserControl GuidePage
        {
            get
            {
                return _GuidePage;
            }
            set
            {
                if (_GuidePage != value)
                {
                    _GuidePage = value;
                    OnPropertyChanged("GuidePage");
                }
            }
        }

        private SolidColorBrush _Background;
        public SolidColorBrush Background
        {
            get
            {
                return _Background;
            }
            set
            {
                if (_Background != value)
                {
                    _Background = value;
                    OnPropertyChanged("Background");
                }
            }
        }

        private SolidColorBrush _Foreground;
        public SolidColorBrush Foreground
        {
            get
            {
                return _Foreground;
            }
            set
            {
                if (_Foreground != value)
                {
                    _Foreground = value;
                    OnPropertyChanged("Foreground");
                }
            }
        }

        private Button _ButtonPage;
        public Button ButtonPage
        {
            get
            {
                return _ButtonPage;
            }
            set
            {
                // The value must be a non-null button, because the lines below set its DataContext
                // and Style straight away.
                if (_ButtonPage != value)
                {
                    _ButtonPage = value;
                    _ButtonPage.DataContext = this;
                    // The `as` cast gives null if the resource key is missing or is not a Style.
                    _ButtonPage.Style = Application.Current.Resources["buttonCircleStyle"] as Style;
                    OnPropertyChanged("ButtonPage");
                }
            }
        }

        /// <summary>
        /// Leaves every property at its default, including a null ButtonPage, so an instance built
        /// this way has no button to add or click.
        /// </summary>
        public QuickGuide()
        {

        }

        public QuickGuide(int _numPage, UserControl _guidePage, bool _isFocus = false)
        {
            IsFocus = _isFocus;
            // The initial brushes follow the focus flag: dark grey with white text when selected,
            // light grey with dark text otherwise.
            if (IsFocus)
            {
                Background = Application.Current.Resources["grey9E9E9E"] as SolidColorBrush;
                Foreground = System.Windows.Media.Brushes.White;
            }
            else
            {
                Background = Application.Current.Resources["greyE0E0E0"] as SolidColorBrush;
                Foreground = Application.Current.Resources["grey424242"] as SolidColorBrush;
            }
            NumPage = _numPage;
            // Assigning a new button here runs the ButtonPage setter, which wires its DataContext
            // and style.
            ButtonPage = new Button();
            GuidePage = _guidePage;
        }
    }
}
