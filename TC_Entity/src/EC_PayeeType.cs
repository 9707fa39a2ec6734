/*
 * Plain data object pairing a payee type identifier with its text.
 */
namespace TC_Entity
{
    public class EC_PayeeType
    {
        public int PayeeTypeID { get; set; }
        public string PayeeType { get; set; }
    }
}
