/*
 * Imported with `using static` by the manager's menu; it has no members.
 */
namespace TST_ConnectDB
{
    public static class APIs
    {
    }
}
