/*
 * Forwards location inserts, updates, deletes and condition queries to one Dal_Location and
 * returns its results unchanged.
 */
using System;
using TC_Dal;
using TC_Entity;
using System.Data;

namespace TC_Bus
{
    public class Bus_Location
    {
        Dal_Location dalLocation = new Dal_Location();

        /// <summary>
        /// The int result comes from Dal_Location as it is; this class does not interpret it.
        /// </summary>
        public int Insert(EC_Location _ecLocation)
        {
            return dalLocation.Insert(_ecLocation);
        }

        public int Update(EC_Location _ecLocation)
        {
            return dalLocation.Update(_ecLocation);
        }

        public int Delete(EC_Location _ecLocation)
        {
            return dalLocation.Delete(_ecLocation);
        }

        public DataTable GetData(String _condition)
        {
            return dalLocation.GetData(_condition);
        }
    }
}
