namespace eltaVex.Common.Entities
{
    /// <summary>Recipients for notification </summary>
    public class RecipientInfo
    {
        #region Properties
        /// <summary>
        /// Property for notification recepient ID.
        /// </summary>
        public int RecipientID { get; set; }

        /// <summary>
        /// Property for notification ID.
        /// </summary>
        public int NotificationID { get; set; }

        /// <summary>
        /// Property for flag to determine notification recipient email address.
        /// </summary>
        public string Recipient { get; set; }

        /// <summary>
        /// Property for notification recipient type.
        /// </summary>
        public string RecipientType { get; set; }

        /// <summary>
        /// Property for log.
        /// </summary>
        public string ErrorMessage { get; set; }
        #endregion Proprties

    }
}
