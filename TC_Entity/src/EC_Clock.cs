/*
 * Holds one clock-in and clock-out record as a plain data object: identifiers, names, times,
 * overtime, rate and salary, each with a public get and set. Several values come in pairs, a
 * number plus a string (ClockIn and StrClockIn, Salary and StrSalary). Nothing here keeps a pair
 * in step, so callers must set both.
 */
using System;

namespace TC_Entity
{
    public class EC_Clock
    {
        /// <summary>
        /// Backing store for Color. The constructor sets it, so a new instance starts with a
        /// non-null value.
        /// </summary>
        string _Color;
        public EC_Clock()
        {
            this.Color = "#FF000000";
        }

        public int RecNo { get; set; }
        public int TimeClockID { get; set; }
        public int UserID { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Fullname { get; set; }
        public int PayeeTypeID { get; set; }
        public string PayeeType { get; set; }
        public double ClockIn { get; set; }
        public string StrClockIn { get; set; }
        public string ClockInNote { get; set; }

        public double ClockOut { get; set; }
        public string StrClockOut { get; set; }
        public string ClockOutNote { get; set; }
        public string Note { get; set; }

        public int Overtime { get; set; }
        public string StrOvertime { get; set; }
        public DateTime Date { get; set; }
        public string StrDate { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public float CurrentHrsRate { get; set; }
        public string StrCurrentHrsRate { get; set; }
        public int TotalSecond { get; set; }
        public float Minute { get; set; }
        public float Salary { get; set; }
        public string StrSalary { get; set; }
        /// <summary>
        /// Plain pass-through with no validation; any string, including null, is stored as given.
        /// </summary>
        public string Color
        {
            get
            {
                return _Color;
            }
            set
            {
                _Color= value;
            }
        }
    }
}
