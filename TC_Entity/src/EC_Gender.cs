/*
 * Plain data object pairing a gender identifier with its text.
 */
namespace TC_Entity
{
    public class EC_Gender
    {
        public int GenderID { get; set; }
        public string Gender { get; set; }
    }
}
