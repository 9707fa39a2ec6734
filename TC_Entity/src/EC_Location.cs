/*
 * Plain data object for one location, with a row number and an identifier.
 */
namespace TC_Entity
{
    public class EC_Location
    {
        public int RecNo { get; set; }
        public int LocationID { get; set; }
        public string Location { get; set; }
    }
}
