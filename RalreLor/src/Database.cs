/*
 * One backup file as the backup lists show it: local path or Drive file and folder IDs, date and
 * size.
 */
using System;

namespace RalreLor
{
    public class Database
    {
        public int No { get; set; }
        public string Path { get; set; }
        public DateTime BackupDate { get; set; }
        public long FileSize { get; set; }
        public string FileID { get; set; }
        public string ParentID { get; set; }
    }
}
