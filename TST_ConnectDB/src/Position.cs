/*
 * Positions (table [Position]); a name names one position (any case).
 */
using System;
using System.Data;

namespace TST_ConnectDB
{
    /// <summary>
    /// Position lists, counts, adds, renames and deletes rows of [Position] through the ConnectDB
    /// passed to each call; only IsPositionExist takes raw SQL text, while the others pass their
    /// values as parameters.
    /// </summary>
    public class Position
    {
        public bool IsPositionExist(string _condition, ConnectDB _connectDB)
        {
            // The condition goes after the table name as given, e.g. "where ..."; an empty
            // condition counts every row, so the result is true whenever any position exists.
            return Convert.ToInt32(_connectDB.ExecuteScalar("select count(*) from [Position] " + _condition)) > 0;
        }

        public DataTable GetDatas(ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select [PositionID], [PositionName] from [Position]");
        }

        /// <summary>
        /// Stores a new position and returns its PositionID.
        /// </summary>
        public int Insert(string _positionName, ConnectDB _connectDB)
        {
            return _connectDB.Insert("insert into [Position] ([PositionName]) values (@p0)", _positionName);
        }

        public int Update(int _positionID, string _positionName, ConnectDB _connectDB)
        {
            // Arguments bind by order: the ID fills @p0 and the new name fills @p1.
            return _connectDB.ExecuteNonQuery("update [Position] set [PositionName] = @p1 where [PositionID] = @p0", _positionID, _positionName);
        }

        public int Delete(int _positionID, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery("delete from [Position] where [PositionID] = @p0", _positionID);
        }
    }
}
