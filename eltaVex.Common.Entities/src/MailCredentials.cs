/*
 * Holds mail server settings as public string fields; the port and SSL flag are strings too, so
 * callers must parse them into a number and a boolean.
 */
using System;
using System.Runtime.Serialization;

namespace eltaVex.Common.Entities
{
    [Serializable]
    [DataContract]
    public class MailCredentials
    {
        [DataMember]
        public string Server;
        [DataMember]
        public string Username;
        [DataMember]
        public string Password;
        [DataMember]
        public string SMTPPort;
        [DataMember]
        public string SMTPSSLEnabled;
    }
}
