using System.Windows;

namespace TimesheetTracker
{
    public partial class App : Application
    {
    }
}
