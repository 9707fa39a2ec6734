/*
 * Passes a condition string unchanged to Dal_PayeeType and returns the DataTable that comes back.
 */
using System;
using TC_Dal;
using TC_Entity;
using System.Data;

namespace TC_Bus
{
    public class Bus_PayeeType
    {
        Dal_PayeeType dalPayeetype = new Dal_PayeeType();

        public DataTable GetData(String _condition)
        {
            return dalPayeetype.GetData(_condition);
        }
    }
}
