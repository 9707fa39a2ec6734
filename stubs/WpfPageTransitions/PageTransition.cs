// Stand-in for PageTransition of the WpfPageTransitions library (not served by any package
// registry). It shows the page it is given by swapping its content, with no animation.
using System.Windows.Controls;

namespace WpfPageTransitions
{
    public class PageTransition : ContentControl
    {
        public void ShowPage(UserControl _newPage)
        {
            Content = _newPage;
        }
    }
}
