/*
 * Per-folder tally of file counts and sizes before and after deletion, carrying the FileDeletionID
 * key that FileDeletion also declares.
 */
namespace eltaVex.Data.Entities
{
    public class DeletedFolder
    {
        public int DeletedFolderID { get; set; }
        public string Name { get; set; }
        public string FolderPath { get; set; }
        public double FileSize { get; set; }
        public int FileCount { get; set; }
        public double DeletedFileSize { get; set; }
        public int DeletedFileCount { get; set; }
        public int FileDeletionID { get; set; }
    }
}
