/*
 * The fixed lists the employee and account pickers show: genders and payee types.
 */
using System.Data;

namespace TST_ConnectDB
{
    public class Gender
    {
        public DataTable GetDatas(ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select [GenderID], [GenderName] from [Gender]");
        }
    }

    public class PayeeType
    {
        public DataTable GetDatas(ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select [PayeeTypeID], [PayeeTypeName] from [PayeeType]");
        }
    }
}
