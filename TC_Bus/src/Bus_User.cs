/*
 * Forwards user writes, image and password updates, queries and existence checks to one Dal_User,
 * returning each result unchanged; this class adds no checks of its own.
 */
using System;
using TC_Dal;
using TC_Entity;
using System.Data;

namespace TC_Bus
{
    public class Bus_User
    {
        Dal_User dalUser = new Dal_User();

        public int Insert(EC_User _ecUser)
        {
            return dalUser.Insert(_ecUser);
        }

        public int Update(EC_User _ecUser)
        {
            return dalUser.Update(_ecUser);
        }

        /// <summary>
        /// Takes a bare id and path instead of an EC_User, so callers can change the image without
        /// building a full entity.
        /// </summary>
        public int UpdateImage(int _userId, String _pathImage)
        {
            return dalUser.UpdateImage(_userId, _pathImage);
        }

        public int UpdatePassword(EC_User _ecUser)
        {
            return dalUser.UpdatePassword(_ecUser);
        }

        public int Delete(EC_User _ecUser)
        {
            return dalUser.Delete(_ecUser);
        }

        public DataTable GetData(String _condition)
        {
            return dalUser.GetData(_condition);
        }

        public DataTable GetUserInfo(String _condition)
        {
            return dalUser.GetUserInfo(_condition);
        }

        public int GetMaxUserID(String _condition)
        {
            return dalUser.GetMaxUserID(_condition);
        }

        /// <summary>
        /// Checks by username alone and reports the Dal_User answer as given.
        /// </summary>
        public Boolean IsExist(String _username)
        {
            return dalUser.IsExist(_username);
        }
    }
}
