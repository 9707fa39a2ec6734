/*
 * Plain data object for one user's pay period, with adjusted hours, rate, expiry date and salary.
 */
using System;

namespace TC_Entity
{
    public class EC_PayPeriod
    {
        public int RecNo { get; set; }
        public int UserID { get; set; }
        public string Username { get; set; }
        public string FullName { get; set; }
        public int PayPeriodID { get; set; }

        /// <summary>
        /// Each float here has a matching string field. The class does not link them, so setting
        /// one leaves the other unchanged.
        /// </summary>
        public float AdjustedHour { get; set; }
        public string StrAdjustedHour { get; set; }
        public float AdjustedRate { get; set; }
        public string StrAdjustedRate { get; set; }
        public string PayeeValue { get; set; }
        public DateTime DateExpired { get; set; }
        public string StrDateExpired { get; set; }

        public float Salary { get; set; }
        public string StrSalary { get; set; }
    }
}
