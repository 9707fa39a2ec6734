/*
 * Stores a weekday name, a user ID, a working flag and four shift slots as a bindable entity. Each
 * setter raises its change notice only when the new value differs. The working flag also copies
 * itself onto every shift slot.
 */
using TimesheetTracker;

namespace RalreLor
{
    public class WorkingTime : PropertyChangedBase
    {
        private string _WeekDay;
        public string WeekDay
        {
            get {
                return _WeekDay;
            }
            set {
                // Ordinal string comparison, so reassigning an equal string raises no notice.
                if (_WeekDay != value)
                {
                    _WeekDay = value;
                    OnPropertyChanged("WeekDay");
                }
            }
        }
        private int _UserID;
        public int UserID
        {
            get { return _UserID; }
            set
            {
                if (_UserID != value)
                {
                    _UserID = value;
                    OnPropertyChanged("UserID");
                }
            }
        }
        private bool _IsWorking;
        public bool IsWorking
        {
            get { return _IsWorking; }
            set
            {
                if (_IsWorking != value)
                {
                    _IsWorking = value;
                    OnPropertyChanged("IsWorking");
                    // Runs only when the flag actually changed, after the notice. It relies on all
                    // four slots being non-null, which both constructors ensure.
                    WorkingShiftItem1.IsWorking = WorkingShiftItem2.IsWorking = WorkingShiftItem3.IsWorking = WorkingShiftItem4.IsWorking = IsWorking;
                }
            }
        }

        /// <summary>
        /// Plain auto-properties, so replacing a slot raises no change notice.
        /// </summary>
        public WorkingShiftItem WorkingShiftItem1 { get; set; }
        public WorkingShiftItem WorkingShiftItem2 { get; set; }
        public WorkingShiftItem WorkingShiftItem3 { get; set; }
        public WorkingShiftItem WorkingShiftItem4 { get; set; }

        /// <summary>
        /// IsWorking starts false here without being pushed to the new shifts.
        /// </summary>
        public WorkingTime()
        {
            WorkingShiftItem1 = new WorkingShiftItem();
            WorkingShiftItem2 = new WorkingShiftItem();
            WorkingShiftItem3 = new WorkingShiftItem();
            WorkingShiftItem4 = new WorkingShiftItem();
        }

        public WorkingTime(string _workingShiftTitle)
        {
            // Every slot gets the same title and its own index, 1 to 4, with -1 for both remaining
            // arguments.
            WorkingShiftItem1 = new WorkingShiftItem(_workingShiftTitle, 1, -1, -1);
            WorkingShiftItem2 = new WorkingShiftItem(_workingShiftTitle, 2, -1, -1);
            WorkingShiftItem3 = new WorkingShiftItem(_workingShiftTitle, 3, -1, -1);
            WorkingShiftItem4 = new WorkingShiftItem(_workingShiftTitle, 4, -1, -1);
        }
    }
}
