/*
 * Forwards manager updates, password changes, reset checks and queries to one Dal_Manager and
 * returns each result unchanged.
 */
using System;
using TC_Dal;
using TC_Entity;
using System.Data;

namespace TC_Bus
{
    public class Bus_Manager
    {
        Dal_Manager dalManager = new Dal_Manager();

        public int Update(EC_Manager _ecManager)
        {
            return dalManager.Update(_ecManager);
        }

        public int UpdatePassword(EC_Manager _ecManager)
        {
            return dalManager.UpdatePassword(_ecManager);
        }

        /// <summary>
        /// Returns whatever string Dal_Manager produces for the given entity; nothing here checks
        /// it.
        /// </summary>
        public String CheckInfoReset(EC_Manager _ecManager)
        {
            return dalManager.CheckInfoReset(_ecManager);
        }
        public DataTable GetData(String _condition)
        {
            return dalManager.GetData(_condition);
        }
    }
}
