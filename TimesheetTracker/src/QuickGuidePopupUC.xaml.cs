/*
 * Shows a popup that walks through three guide pages, with one numbered button per page plus left
 * and right arrows. The selected page is tracked only through the IsFocus flags of the QuickGuide
 * list, and every switch clears the old flag, sets the new one, swaps the brushes and shows the
 * page through contentTransition. Close hides the popup grid, Read more raises an event for the
 * host, and the "do not show again" check box updates App.ShowQuickGuide and saves it through the
 * setting store.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Collections.Generic;
using RalreLor;
using TST_ConnectDB;

namespace TimesheetTracker
{
    /// <summary>
    /// Interaction logic for QuickGuidePopupUC.xaml
    /// </summary>
    public partial class QuickGuidePopupUC : UserControl
    {

        /// <summary>
        /// Used only to persist the ShowQuickGuide value through App.ConnectDB.
        /// </summary>
        TST_ConnectDB.Setting setting = new TST_ConnectDB.Setting();

        /// <summary>
        /// List order matters: index i must hold the page whose NumPage is i+1.
        /// </summary>
        List<QuickGuide> quickGuides = new List<QuickGuide>();

        public delegate void QuickGuideDelegate();
        /// <summary>
        /// Raised with no arguments when Read more is clicked.
        /// </summary>
        public event QuickGuideDelegate quickGuideDelegate;

        public QuickGuidePopupUC()
        {
            InitializeComponent();
            // The first page starts focused, matching the page shown just below.
            quickGuides.Add(new QuickGuide(1, new QG1(), true));
            quickGuides.Add(new QuickGuide(2, new QG2()));
            quickGuides.Add(new QuickGuide(3, new QG3()));
            contentTransition.ShowPage(quickGuides[0].GuidePage);
            // Buttons are added in list order, so their left-to-right order matches the page
            // numbers.
            quickGuides.ForEach(_quickGuide =>
            {
                _quickGuide.ButtonPage.Click += ButtonPage_Click;
                stpNumPage.Children.Add(_quickGuide.ButtonPage);
            });
        }

        private async void ButtonPage_Click(object sender, RoutedEventArgs e)
        {
            // The QuickGuide.ButtonPage setter set the button's DataContext to its owning page.
            QuickGuide q = (sender as Button).DataContext as QuickGuide;
            q.Background = FindResource("grey9E9E9E") as System.Windows.Media.SolidColorBrush;
            q.Foreground = System.Windows.Media.Brushes.White;
            q.IsFocus = true;
            contentTransition.ShowPage(q.GuidePage);
            // Clears the previously selected page; it stops after the first match because only one
            // other page can be focused. If the clicked page was already selected, no match is
            // found and only the page is shown again.
            foreach (QuickGuide element in quickGuides)
            {
                if(element != q && element.IsFocus == true)
                {
                    element.IsFocus = false;
                    element.Background = FindResource("greyE0E0E0") as System.Windows.Media.SolidColorBrush;
                    element.Foreground = FindResource("grey424242") as System.Windows.Media.SolidColorBrush;
                    break;
                }
            }
            await Task.Delay(0);
        }

        private void btnArrowLeft_Click(object sender, RoutedEventArgs e)
        {
            ChangeArrow();
        }
        
        private void btnArrowRight_Click(object sender, RoutedEventArgs e)
        {
            ChangeArrow(true);
        }

        private async void ChangeArrow(bool _isRight = false)
        {
            // Find returns null when no page is focused, so the code expects exactly one selected
            // page.
            QuickGuide q = quickGuides.Find(qg => qg.IsFocus);
            q.IsFocus = false;
            q.Background = FindResource("greyE0E0E0") as System.Windows.Media.SolidColorBrush;
            q.Foreground = FindResource("grey424242") as System.Windows.Media.SolidColorBrush;
            // Navigation wraps around. With 3 pages: right from page 1 gives pos 1 (page 2); right
            // from page 3 leaves pos at 0 (page 1); left from page 1 gives pos 2 (page 3); left
            // from page 3 gives pos 1 (page 2).
            int pos = 0;
            if (_isRight)
            {
                if(q.NumPage != quickGuides.Count) pos = q.NumPage;
            }
            else
            {
                pos = quickGuides.Count - 1;
                if (q.NumPage != 1) pos = q.NumPage - 2;
            }
            quickGuides[pos].IsFocus = true;
            quickGuides[pos].Background = FindResource("grey9E9E9E") as System.Windows.Media.SolidColorBrush;
            quickGuides[pos].Foreground = System.Windows.Media.Brushes.White;
            contentTransition.ShowPage(quickGuides[pos].GuidePage);
            await Task.Delay(0);
        }

        private async void btnClose_Click(object sender, RoutedEventArgs e)
        {
            grdQuickGuidePopup.Visibility = Visibility.Collapsed;
            await Task.Delay(0);
        }

        private void btnReadMore_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised only when something has subscribed to it.
            if(quickGuideDelegate != null)
            {
                quickGuideDelegate();
            }
        }

        private void chkDoNotShowAgain_Checked(object sender, RoutedEventArgs e)
        {
            // Updates both the in-memory flag and the stored value, which is written as the string
            // "False".
            App.ShowQuickGuide = false;
            RalreLor.Setting _setting = new RalreLor.Setting("ShowQuickGuide", false.ToString());
            setting.Update(_setting, App.ConnectDB);
        }

        private void chkDoNotShowAgain_Unchecked(object sender, RoutedEventArgs e)
        {
            // Mirrors the checked handler and stores "True".
            App.ShowQuickGuide = true;
            RalreLor.Setting _setting = new RalreLor.Setting("ShowQuickGuide", true.ToString());
            setting.Update(_setting, App.ConnectDB);
        }
    }
}
