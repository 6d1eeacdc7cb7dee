/*
 * Carries the outcome of a file cleanup job for one drive: free and total space, counts and sizes
 * of all files and of deleted files, a per-folder breakdown in FilesInformation, and the job,
 * product, customer and environment ids it belongs to. FilesInformation uses public fields with no
 * serialization attributes, and UploadedFiles pairs a key with a list of string values.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace eltaVex.Common.Entities
{
    public class FileDeletionDetails
    {
        [DataMember]
        public int FileDeletionID { get; set; }
        [DataMember]
        public bool IsDeleted { get; set; }
        [DataMember]
        public DateTime? CreatedDate { get; set; }
       
        [DataMember]
        public string Drive { get; set; }
        /// <summary>
        /// Drive space is held as float while file size totals are double, so arithmetic that mixes
        /// them widens to double.
        /// </summary>
        [DataMember]
        public float AvailableSpaceOnDrive { get; set; }
        [DataMember]
        public float TotalSpaceOnDrive { get; set; }
        [DataMember]
        public int TotalFiles { get; set; }
        [DataMember]
        public int TotalDeletedFiles { get; set; }
        [DataMember]
        public double TotalFilesSize { get; set; }
         [DataMember]
        public double TotalDeletedFilesSize { get; set; }
        [DataMember]
        public List<FilesInformation> FileInfo { get; set; }
        [DataMember]
        public int ProductID { get; set; }
        [DataMember]
        public int Priorday { get; set; }
        [DataMember]
        public int Startday { get; set; }
        [DataMember]
        public string environment { get; set; }
        [DataMember]
        public string Customer { get; set; }
        [DataMember]
        public int eltaVexJobID { get; set; }
        [DataMember]
        public int JobStatusID { get; set; }
    }

    public class FilesInformation
    {
        
        public string Name;
        public string FolderPath;
        public double FileSize;
        public int FileCount;
        public double DeletedFileSize;
        public int DeletedFileCount;
        /// <summary>
        /// Both lists stay null until assigned, since nothing here initializes them.
        /// </summary>
        public List<string> filelist;
        public List<FileUploadDetails> fileUploadedlist;
        public bool deleteexceptfilelist;
    }

    public class UploadedFiles
    {
        public string Key { get; set; }
        public List<string> Values { get; set; }
    }

}
