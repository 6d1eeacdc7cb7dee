/*
 * Exposes one POST endpoint, api/EncryptDecrypt/EncryptQuery, which hands the request body to the
 * query string helper and returns the string it builds.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using eltaVex.Helper.BusinessLogic;
namespace eltaVex.WebApi.Controllers
{
    [Route("api/EncryptDecrypt")]
    [ApiController]
    public class EncryptDecryptController : Controller
    {
        EncryptQueryStringHelper _encryptQueryStringHelper;
        /// <summary>
        /// Controllers are created per request, so each request gets its own helper instance.
        /// </summary>
        public EncryptDecryptController()
        {
            this._encryptQueryStringHelper = new EncryptQueryStringHelper();
        }
        [HttpPost]
        [Route("EncryptQuery")]
        public string Encrypt([FromBody] object query)
        {
            try
            {
                return this._encryptQueryStringHelper.CreateQueryString(query);
            }
            catch (Exception ex)
            {
                // Helper failures are not handled here and propagate to the caller.
                throw ex;
            }
        }
    }
}
