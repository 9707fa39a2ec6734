/*
 * Forwards pay-period writes and condition queries to one Dal_Payperiod and hands back its results
 * unchanged.
 */
using System;
using TC_Dal;
using TC_Entity;
using System.Data;

namespace TC_Bus
{
    public class Bus_PayPeriod
    {
        Dal_Payperiod dalPayperiod = new Dal_Payperiod();

        public int Insert(EC_PayPeriod _ecPayPeriod)
        {
            return dalPayperiod.Insert(_ecPayPeriod);
        }

        public int Update(EC_PayPeriod _ecPayPeriod)
        {
            return dalPayperiod.Update(_ecPayPeriod);
        }

        public int Delete(EC_PayPeriod _ecPayPeriod)
        {
            return dalPayperiod.Delete(_ecPayPeriod);
        }

        /// <summary>
        /// GetData and CheckData both take a raw condition string and return a DataTable; they
        /// differ only in which Dal_Payperiod method they call.
        /// </summary>
        public DataTable GetData(String _condition)
        {
            return dalPayperiod.GetData(_condition);
        }

        public DataTable CheckData(String _condition)
        {
            return dalPayperiod.CheckData(_condition);
        }
    }
}
