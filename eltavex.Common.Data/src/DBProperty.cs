    /*
     * Builds stored procedure names for the data layer from three values shared across the whole
     * process: a schema owner, a provider name and a procedure suffix. The constructor stores
     * these in static properties, and each static getter reads them when called to format a
     * bracketed "[owner].[procedure]" string. Because the state is static, the last constructor
     * call decides the result of every getter, and a getter read before any construction throws a
     * NullReferenceException. Any provider other than "IBM.Data.DB2" yields the name unchanged,
     * and that provider yields it fully upper-cased.
     */
    namespace eltaVex.Common.Entities
    {
        public class DBProperty
        {
            /// <summary>
            /// Static, so a later construction with another owner changes the names returned to
            /// every caller, including callers holding earlier instances.
            /// </summary>
            static string dBOwner { get; set; }
            /// <summary>
            /// Only the exact strings "System.Data.SqlClient" and "IBM.Data.DB2" are tested, so a
            /// value like "ibm.data.db2" takes the unchanged form.
            /// </summary>
            static string dBProvider { get; set; }
            /// <summary>
            /// Appended after an underscore in most procedure names; SendSqlEmail,
            /// GetMailNotifications and SaveEmailInEltavex ignore it.
            /// </summary>
            static string sPSuffix { get; set; }

            /// <summary>
            /// Nothing is kept on the instance itself; the object only serves to set the three
            /// statics, and it must be created before any getter is read.
            /// </summary>
            public DBProperty(string owner, string provider, string suffix)
            {
                dBOwner = owner;
                dBProvider = provider;
                sPSuffix = suffix;
            }

            public static string SendSqlEmail
            {
                get
                {
                    // Names for IBM.Data.DB2 are upper-cased in full, including the owner and
                    // brackets content, so "[dbo].[eltaVex_SendSqlEmail]" becomes
                    // "[DBO].[ELTAVEX_SENDSQLEMAIL]". The provider comparison is ordinal and
                    // case-sensitive, and any provider not matched falls back to the unchanged SQL
                    // Server form.
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eltaVex_SendSqlEmail]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eltaVex_SendSqlEmail]".ToUpper();
                    else return $"[{dBOwner}].[eltaVex_SendSqlEmail]";
                }
            }

            /// <summary>
            /// Like SendSqlEmail, this name carries no suffix, so it stays the same whatever suffix
            /// was passed to the constructor.
            /// </summary>
            public static string GetMailNotifications
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eltaVex_GetMailNotifications]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eltaVex_GetMailNotifications]".ToUpper();
                    else return $"[{dBOwner}].[eltaVex_GetMailNotifications]";
                }
            }

            /// <summary>
            /// With owner "dbo", provider "IBM.Data.DB2" and suffix "v2", the result is
            /// "[DBO].[ESERVICEPLUS_GETALLSERVICEORDERSEGMENTS_V2]", with the suffix upper-cased
            /// too.
            /// </summary>
            public static string GetAllServiceOrderSegments
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eServicePlus_GetAllServiceOrderSegments_{sPSuffix}]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eServicePlus_GetAllServiceOrderSegments_{sPSuffix}]".ToUpper();
                    else return $"[{dBOwner}].[eServicePlus_GetAllServiceOrderSegments_{sPSuffix}]";
                }
            }

            /// <summary>
            /// Same shape as GetAllServiceOrderSegments, with "Staging" placed before the suffix.
            /// </summary>
            public static string GetAllServiceOrderSegmentsStaging
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eServicePlus_GetAllServiceOrderSegmentsStaging_{sPSuffix}]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eServicePlus_GetAllServiceOrderSegmentsStaging_{sPSuffix}]".ToUpper();
                    else return $"[{dBOwner}].[eServicePlus_GetAllServiceOrderSegmentsStaging_{sPSuffix}]";
                }
            }

            /// <summary>
            /// The returned name keeps the spelling "Descripton" exactly as the getter's name does.
            /// </summary>
            public static string GetAllSOSUpdatedDescripton
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eServicePlus_GetAllSOSUpdatedDescripton_{sPSuffix}]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eServicePlus_GetAllSOSUpdatedDescripton_{sPSuffix}]".ToUpper();
                    else return $"[{dBOwner}].[eServicePlus_GetAllSOSUpdatedDescripton_{sPSuffix}]";
                }
            }

            /// <summary>
            /// Returns the singular "eServicePlus_GetEmpName" procedure even though the property
            /// name is plural.
            /// </summary>
            public static string GetEmpNames
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eServicePlus_GetEmpName_{sPSuffix}]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eServicePlus_GetEmpName_{sPSuffix}]".ToUpper();
                    else return $"[{dBOwner}].[eServicePlus_GetEmpName_{sPSuffix}]";
                }
            }

            /// <summary>
            /// Returns the "eScheduler_InsertUpdateActHrs" procedure, not a name built from the
            /// property's own name.
            /// </summary>
            public static string InsertUpdateVisualNotif
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eScheduler_InsertUpdateActHrs_{sPSuffix}]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eScheduler_InsertUpdateActHrs_{sPSuffix}]".ToUpper();
                    else return $"[{dBOwner}].[eScheduler_InsertUpdateActHrs_{sPSuffix}]";
                }
            }

            public static string GetEmpDetails
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eServicePlus_GetEmployeeDetails_{sPSuffix}]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eServicePlus_GetEmployeeDetails_{sPSuffix}]".ToUpper();
                    else return $"[{dBOwner}].[eServicePlus_GetEmployeeDetails_{sPSuffix}]";
                }
            }

            public static string GetServiceOrderSegmentDetails
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eServicePlus_GetServiceOrderSegmentDetails_{sPSuffix}]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eServicePlus_GetServiceOrderSegmentDetails_{sPSuffix}]".ToUpper();
                    else return $"[{dBOwner}].[eServicePlus_GetServiceOrderSegmentDetails_{sPSuffix}]";
                }
            }

            /// <summary>
            /// An "eJob" procedure with no suffix, so only the owner and provider affect it.
            /// </summary>
            public static string SaveEmailInEltavex
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eJob_SaveNotification]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eJob_SaveNotification]".ToUpper();
                    else return $"[{dBOwner}].[eJob_SaveNotification]";
                }
            }

            public static string GetWorkOrderForeman
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eServicePlus_GetWorkOrderForeman_{sPSuffix}]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eServicePlus_GetWorkOrderForeman_{sPSuffix}]".ToUpper();
                    else return $"[{dBOwner}].[eServicePlus_GetWorkOrderForeman_{sPSuffix}]";
                }
            }

            public static string GetAllSOSStatus
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eServicePlus_GetAllSOSStatus_{sPSuffix}]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eServicePlus_GetAllSOSStatus_{sPSuffix}]".ToUpper();
                    else return $"[{dBOwner}].[eServicePlus_GetAllSOSStatus_{sPSuffix}]";
                }
            }

            /// <summary>
            /// The returned name drops the "Get" prefix of the property name:
            /// "eServicePlus_TransactionCount" plus the suffix.
            /// </summary>
            public static string GeteServicePlusTransactionCount
            {
                get
                {
                    if (dBProvider.Equals("System.Data.SqlClient")) return $"[{dBOwner}].[eServicePlus_TransactionCount_{sPSuffix}]";
                    else if (dBProvider.Equals("IBM.Data.DB2")) return $"[{dBOwner}].[eServicePlus_TransactionCount_{sPSuffix}]".ToUpper();
                    else return $"[{dBOwner}].[eServicePlus_TransactionCount_{sPSuffix}]";
                }
            }
        }
    }
