/*
 * A file's id and name, whether it went to staging, and its IDM_PID and eltaVexId values, as plain
 * properties.
 */
namespace eltaVex.Common.Entities
{
    #region eServicePlusFileUploadDetails
    public class eServicePlusFileUploadDetails
    {
        #region Properties

        public int FileId { get; set; }
        public string FileName { get; set; }
        public bool IsStagingUpload { get; set; }
        public string IDM_PID { get; set; }
        public int eltaVexId { get; set; }

        #endregion
    }






    #endregion

   
}
