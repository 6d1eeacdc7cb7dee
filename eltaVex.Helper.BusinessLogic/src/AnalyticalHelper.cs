/*
 * Sends a value as JSON to a REST service and turns the JSON reply into a T. One overload
 * serializes a T and returns the original value when the reply is empty. The other serializes a
 * string dictionary and returns default(T) when the reply is empty. Exceptions pass to the caller
 * unchanged.
 */
using eltaVex.Common.Entities;
using eltaVex.Common.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace eltaVex.Helper.BusinessLogic
{
    public class AnalyticalHelper<T>
    {
        public static T Call(string service, T value)
        {
            try
            {
                LogHandler.WriteLogs("API call to save a eltavex job ");
                string json = JSONHelper.JsonSerializer<T>(value);
                string response = RestClient.MakeRequest(json, service, true);
                // When the reply is empty, the value passed in is returned as it was.
                if (response != "")
                {
                    LogHandler.WriteLogs("Save Complete. ");

                    value = JsonConvert.DeserializeObject<T>(response);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return value;
        }
        public static T Call(string service, Dictionary<string,string> values)
        {
            // Stays default(T) when the reply is empty. For reference types this is null, so
            // callers must check for it.
            T result = default(T);
            try
            {
                LogHandler.WriteLogs("API call to save a eltavex job ");
                string json = JSONHelper.JsonSerializer<Dictionary<string, string>>(values);
                string response = RestClient.MakeRequest(json, service, true);
                if (response != "")
                {
                    LogHandler.WriteLogs("Save Complete. ");

                    result = JsonConvert.DeserializeObject<T>(response);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }
    }
}
