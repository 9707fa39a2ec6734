/*
 * The manager's account (table [Manager]), keyed by Username; the first start adds 'admin'.
 */
using System.Data;

namespace TST_ConnectDB
{
    public class Manager
    {
        public DataTable GetDatas(string _username, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(@"select m.*, g.[GenderName] from [Manager] m
                left join [Gender] g on g.[GenderID] = m.[GenderID] where m.[Username] = @p0", _username);
        }

        /// <summary>
        /// Saves the account fields (not the password) of the manager named by Username.
        /// </summary>
        public int Update(RalreLor.Manager _manager, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery(@"update [Manager] set [FirstName] = @p1, [LastName] = @p2, [Birthday] = @p3, [GenderID] = @p4,
                [Address] = @p5, [Email] = @p6, [Phone] = @p7, [Question] = @p8, [Answer] = @p9, [SecretEmail] = @p10, [SecretKey] = @p11
                where [Username] = @p0",
                _manager.Username, _manager.FirstName, _manager.LastName, _manager.Birthday, _manager.GenderID, _manager.Address,
                _manager.Email, _manager.Phone, _manager.Question, _manager.Answer, _manager.SecretEmail, _manager.SecretKey);
        }

        public bool UpdatePassword(string _username, string _md5Password, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery("update [Manager] set [Password] = @p1 where [Username] = @p0", _username, _md5Password) == 1;
        }

        /// <summary>
        /// The manager row with this username (any case) and password hash; empty when they do not match.
        /// </summary>
        public DataTable LoginSystem(string _username, string _md5Password, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select * from [Manager] where [Username] = @p0 and [Password] = @p1", _username, _md5Password);
        }
    }
}
