/*
 * Hosts the Web API in memory with WebApplicationFactory, and posts JSON bodies to its
 * EncryptQuery route through the shared client. The tests check that the answer is URL-safe base64
 * of a ciphertext whose length follows from the body. They also check that equal bodies give equal
 * answers, different bodies give different answers, and an empty body is refused.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace eltaVex.Tests
{
    public class WebApiTests : IClassFixture<WebApplicationFactory<eltaVex.WebApi.Controllers.Program>>
    {
        private readonly HttpClient client;

        public WebApiTests(WebApplicationFactory<eltaVex.WebApi.Controllers.Program> factory)
        {
            client = factory.CreateClient();
        }

        private async Task<HttpResponseMessage> Post(string json)
        {
            // Every request goes to the same route with a UTF-8 JSON content type.
            return await client.PostAsync("/api/EncryptDecrypt/EncryptQuery", new StringContent(json, Encoding.UTF8, "application/json"));
        }

        [Fact]
        public async Task EncryptQuery_AnswersUrlSafeBase64OfTheEncryptedJson()
        {
            const string body = "{\"TenantCode\":\"T1\",\"UserId\":5}";
            HttpResponseMessage response = await Post(body);
            string answer = await response.Content.ReadAsStringAsync();

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.DoesNotContain("+", answer);
            Assert.DoesNotContain("/", answer);
            // Undoes the URL-safe alphabet, "-" back to "+" and "_" back to "/", so that standard
            // base64 decoding applies.
            byte[] cipher = Convert.FromBase64String(answer.Replace('-', '+').Replace('_', '/'));
            // The body is serialized again by Newtonsoft (same text here), taken as UTF-16 and
            // padded to whole AES blocks.
            Assert.Equal((body.Length * 2 / 16 + 1) * 16, cipher.Length);
            // The same body must encrypt to the same answer on a second call.
            Assert.Equal(answer, await (await Post(body)).Content.ReadAsStringAsync());
            // Changing only the tenant code must change the answer.
            Assert.NotEqual(answer, await (await Post("{\"TenantCode\":\"T2\",\"UserId\":5}")).Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task EncryptQuery_WithoutBody_IsRefused()
        {
            // An empty body with a JSON content type must give 400 Bad Request.
            HttpResponseMessage response = await Post(string.Empty);

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        }
    }
}
