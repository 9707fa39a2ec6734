/*
 * Forwards each clock operation unchanged to one Dal_Clock, so every check, insert, update and
 * query result comes straight from the data layer; this class adds no checks or state of its own.
 */
using System;
using TC_Dal;
using TC_Entity;
using System.Data;

namespace TC_Bus
{
    public class Bus_Clock
    {
        /// <summary>
        /// Created with each Bus_Clock, so separate Bus_Clock instances hold separate Dal_Clock
        /// objects.
        /// </summary>
        Dal_Clock dalClock = new Dal_Clock();

        public DataTable CheckIsCheckAction(EC_Clock _ecClock)
        {
            return dalClock.CheckIsCheckAction(_ecClock);
        }

        /// <summary>
        /// 開始計時
        /// </summary>
        public bool Insert(EC_Clock _ecClock)
        {
            return dalClock.Insert(_ecClock);
        }

        /// <summary>
        /// 更新開始計時時間
        /// </summary>
        public bool Update(EC_Clock _ecClock)
        {
            return dalClock.Update(_ecClock);
        }

        public bool CheckClockExist(EC_Clock _ecClock)
        {
            return dalClock.CheckClockExist(_ecClock);
        }

        public int CheckIn(EC_Clock _ecClock)
        {
            return dalClock.CheckIn(_ecClock);
        }

        public int CheckOut(EC_Clock _ecClock)
        {
            return dalClock.CheckOut(_ecClock);
        }

        /// <summary>
        /// The condition text and paging numbers reach the data layer exactly as given, with no
        /// range or null check here.
        /// </summary>
        public DataTable GetData(String _condition, int _startNum, int _numRow)
        {
            return dalClock.GetData(_condition, _startNum, _numRow);
        }

        public DataTable GetData(EC_Clock _ecClock) 
        {
            return dalClock.GetData(_ecClock); 
        }

        public DataTable GetDetailData(EC_Clock _ecClock)
        {
            return dalClock.GetDetailData(_ecClock);
        }
    }
}
