using System;
using System.Collections.Generic;
using System.Linq;
using eltaVex.Common.Utilities;
using eltaVex.Common.Entities;

namespace eltaVex.Helper.BusinessLogic
{
    /// <summary>
    /// Calls the document management web service through RestClient. Each base URL must end with a
    /// slash, because the path is appended directly.
    /// </summary>
    public class IDM
    {
        /// <summary>
        /// POST or PUT method to add new document or update  existing document
        /// </summary>
        /// <param name="idmserviceaccesstoken">idm service access token</param>
        /// <param name="PostData">document metadata in xml string format</param>
        /// <param name="RequestUrl">idm web service request url</param>
        /// <returns>document meta data with respective pid</returns>
        /// <exception cref="System.Net.WebException"></exception>
        public string IDMdocumentRequest(string idmserviceaccesstoken, string PostData, string RequestUrl, string pid = null)
        {
            string Response = string.Empty;
            string RequestType = string.Empty;
            try
            {
                // A non-empty pid updates that item with a PUT, checking it out and back in.
                // Otherwise a POST creates a new item. "%24" is the URL-encoded "$".
                if (pid != null && pid != "")
                {
                    RequestUrl = RequestUrl + "items/" + pid + "?%24checkout=true&%24checkin=true";
                    RequestType = "PUT";
                }

                else
                {
                    RequestUrl = RequestUrl + "items?%24checkout=false";
                    RequestType = "POST";
                }


                Response = RestClient.MakeRequest(PostData, RequestUrl, true, RequestType, idmserviceaccesstoken);
            }
            catch (System.Net.WebException)
            {
                throw;

            }
            return Response;
        }
        /// <summary>
        /// method to get  idm fetch request response
        /// </summary>
        /// <param name="idmserviceaccesstoken">idm service access token</param>
        /// <param name="PostData">document metadata in xml string format</param>
        /// <param name="RequestUrl">idm web service request url</param>
        /// <returns>document meta data with respective pid</returns>
        /// <exception cref="System.Net.WebException"></exception>
        public string IDMFetchRequest(string idmserviceaccesstoken, string PostData, string RequestUrl)
        {
            string Response = string.Empty;
            string RequestType = string.Empty;
            try
            {

                // The search always starts at offset 0 and returns at most 1000 items.
                RequestUrl = RequestUrl + "items/search?%24offset=0&%24limit=1000&%24includeCount=true";
                RequestType = "POST";
                Response = RestClient.MakeRequest(PostData, RequestUrl, true, RequestType, idmserviceaccesstoken);
            }
            catch (System.Net.WebException)
            {
                throw;

            }
            return Response;
        }

        /// <summary>
        /// method to get idm service token
        /// </summary>
        /// <param name="tokenUrl">idm access token url</param>
        /// <param name="data">request object</param>
        /// <returns>idm token</returns>
        /// <exception cref="Exception">Exception</exception>
        public string GetIDMServiceAccessToken(string tokenUrl, string data)
        {
            string accesstoken = string.Empty;
            try
            {
                string response = Common.Utilities.RestClient.MakeRequest("", tokenUrl + "getAccessToken", true, null);
                // An empty response yields a null token.
                if (response == "")
                    accesstoken = null;
                else
                {

                    // Takes the fourth quote-separated piece. For {"token":"abc"}, splitting on
                    // quotes gives "{", "token", ":", "abc", "}", so index 3 is "abc". A response
                    // with fewer than three quotes throws.
                    accesstoken = response.Split('"', '"')[3];
                }
            }
            catch (Exception)
            {
                throw;

            }
            return accesstoken;
        }


        /// <summary>
        /// gets the pid.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="QueryResponse">The query response.</param>
        /// <returns>PID of the file</returns>
        public string getPID(string filename, List<Item> QueryResponse)
        {
            string pid = string.Empty;
            try
            {
                foreach (Item item in QueryResponse)
                {
                    if (item.filename == filename)
                    {
                        pid = item.pid; break;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return pid;
        }


        public bool updateStatusInEinspection(string Url, string data)
        {
            bool updated = false;
            try
            {

            }
            catch (Exception)
            {
                throw;
            }
            return updated;
        }
    }

}
