/*
 * Per-folder deletion tally whose counts and sizes start at zero, so a caller can add to them
 * without assigning them first.
 */
namespace eltaVex.Data.Entities
{
    public class FolderDeletion
    {
        int FolderDeletionID { get; set; }
        public string Name { get; set; }
        public string FolderPath { get; set; }
        public double FileSize { get; set; } = 0;
        public int FileCount { get; set; } = 0;
        public double DeletedFileSize { get; set; } = 0;
        public int DeletedFileCount { get; set; } = 0;
        public int eInspectionFileFolderDeletionCount { get; set; } = 0;
    }
}
