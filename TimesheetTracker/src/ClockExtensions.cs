/*
 * Finds a clock by CheckID with a linear scan of the collection, returning the first match in
 * collection order, or null when nothing matches or the collection is empty.
 */
#region Using Directives

#endregion

using System.Collections.ObjectModel;

using TST_ConnectDB;
using Clock = RalreLor.Clock;

using RalreLor;

namespace TimesheetTracker
{
    public static class ClockExtensions
    {
        #region ClockExtensions - Find
        public static Clock Find(this ObservableCollection<Clock> _clocks, int _CheckID)
        {
            foreach (var _clock in _clocks)
            {
                if (_clock.CheckID == _CheckID)
                    return _clock;
            }
            return null;
        }
        #endregion
    }
}
