/*
 * Plain data object for one backup file entry; every field is stored as given, with no checks.
 */
namespace TC_Entity
{
    public class EC_Database
    {
        public int RecNo { get; set; }
        public string FileID { get; set; }
        public string Url { get; set; }
        public string BackupDate { get; set; }
        public string FileSize { get; set; }
    }
}
