/*
 * Probes a remote service for the service-check job: it gets an access token, sends a fixed search
 * request and marks the outcome on the availability record it was given. ServiceChecking in the
 * base class fills idmTokensService and idmInforservice before it calls checkservice, and it
 * handles any exception thrown here.
 */
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using eltaVex.Helper.BusinessLogic;
using System;

namespace eltaVex.Common.BusinessLogic
{
   public class IDMServiceCheckJob:ServiceCheckJob
    {
        IDM idm = null;
        SearchDocumentResponse QueryResponse = null;
     
        public override APIAvailibilityDetails checkservice(APIAvailibilityDetails serviceavailibility)
        {
            try
            {
                if (idm == null)
                    idm = new IDM();
                // Token is the inherited field that logException later writes into the log text.
                Token = idm.GetIDMServiceAccessToken(idmTokensService,"");

                // A token counts as valid whenever it is non-null and non-empty; nothing else
                // about it is checked.
                if (Token != null && Token != string.Empty)
                serviceavailibility.IsValidToken = true;
                string CheckIDMService = "{'queries':{'query':[{'arguments':{'argument':[{'key':'RESOURCENAME','logicalType':'AND','operator':'=','value':'dummy.jpg'},{ 'key':'MDS_id1','logicalType':'AND','operator':'=','value':'eltavex'}]},'entities':'MDS_GenericDocument','useTextSearch':false}]}}";
                if (idm == null)
                    idm = new IDM();
                var searchDocument = idm.IDMFetchRequest(Token, CheckIDMService, idmInforservice);
                QueryResponse = JSONHelper.JsonDeserialize<SearchDocumentResponse>(searchDocument);
                // Running is set once the fetch and deserialization return without throwing,
                // whatever the search count turns out to be.
                serviceavailibility.IsServiceRunning = true;
                if (!(QueryResponse != null && QueryResponse.items != null) || Convert.ToInt32(QueryResponse.items.searchCount) == 0)
                {
                    
                }
            }
            catch (Exception)
            {

                // The exception goes on to the inner catch in ServiceChecking, which records it on
                // the job info and the job status.
                throw;
            }
            return serviceavailibility;
        }
    

    }
}
