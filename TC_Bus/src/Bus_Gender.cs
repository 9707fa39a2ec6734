/*
 * Passes a condition string unchanged to Dal_Gender and returns the DataTable it gives back.
 */
using System;
using TC_Dal;
using TC_Entity;
using System.Data;

namespace TC_Bus
{
    public class Bus_Gender
    {
        Dal_Gender dalGender = new Dal_Gender();

        public DataTable GetData(String _condition)
        {
            return dalGender.GetData(_condition);
        }
    }
}
