/*
 * One shift slot of a working day: its number (1 to 4), its open and close times in seconds after
 * midnight (-1 = unset), the day's working flag and the title its button shows. Once both times
 * are set the title shows them as "HH:mm - HH:mm".
 */
using System;
using TimesheetTracker;

namespace RalreLor
{
    public class WorkingShiftItem : PropertyChangedBase
    {
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetValue(ref _Title, value); }
        }

        private double _OpenTime = -1;
        public double OpenTime
        {
            get { return _OpenTime; }
            set
            {
                _OpenTime = value;
                OnPropertyChanged("OpenTime");
                SetTitle();
            }
        }

        private double _CloseTime = -1;
        public double CloseTime
        {
            get { return _CloseTime; }
            set
            {
                _CloseTime = value;
                OnPropertyChanged("CloseTime");
                SetTitle();
            }
        }

        public int WorkingShift { get; set; }
        public bool IsWorking { get; set; }

        public WorkingShiftItem() { }

        public WorkingShiftItem(string _title, int _workingShift, int _openTime, int _closeTime)
        {
            Title = _title;
            WorkingShift = _workingShift;
            OpenTime = _openTime;
            CloseTime = _closeTime;
        }

        private void SetTitle()
        {
            if (OpenTime > -1 && CloseTime > -1)
                Title = string.Format("{0:hh\\:mm} - {1:hh\\:mm}", TimeSpan.FromSeconds(OpenTime), TimeSpan.FromSeconds(CloseTime));
        }
    }
}
