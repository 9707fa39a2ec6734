/*
 * Setting rows (table [Setting]): a name and its value as text.
 */
using System.Data;

namespace TST_ConnectDB
{
    public class Setting
    {
        /// <summary>
        /// Stores the value under its name, adding the row when it is missing.
        /// </summary>
        public int Update(RalreLor.Setting _setting, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery(@"insert into [Setting] ([Name], [Value]) values (@p0, @p1)
                on conflict ([Name]) do update set [Value] = excluded.[Value]", _setting.Name, _setting.Value);
        }

        /// <summary>
        /// Every setting row: Name, Value.
        /// </summary>
        public DataTable GetDatas(ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select [Name], [Value] from [Setting]");
        }
    }
}
