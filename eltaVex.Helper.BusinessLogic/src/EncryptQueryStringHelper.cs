/*
 * Turns any object into a query-string token: the object is serialized to JSON, encrypted with AES
 * using a key and IV derived from a fixed passphrase and salt, Base64-encoded, and then made
 * URL-friendly. CreateQueryString runs this chain, and Encrypt and ToUrlSafeBase64 can also be
 * called on their own.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace eltaVex.Helper.BusinessLogic
{
    public class EncryptQueryStringHelper
    {
        public string CreateQueryString(object query)
        {
            try
            {
                string _key = "QUERY_KEY_PLACEHOLDER";
                string _text = JsonConvert.SerializeObject(query);
                string _encryptedUrl = Encrypt(_text, _key);
                _encryptedUrl = ToUrlSafeBase64(_encryptedUrl);
                return _encryptedUrl;
            }
            catch (Exception)
            {

                throw;
            }
        }
        public string ToUrlSafeBase64(string input)
        {
            try
            {
                // Only '+' and '/' are swapped, and '=' padding stays, so a token can still
                // contain '='.
                return input.Replace('+', '-').Replace('/', '_');
            }
            catch (Exception)
            {

                throw;
            }
        }
        public string Encrypt(string plainText, string key)
        {
            try
            {
                // UTF-16 encoding takes two bytes per char.
                var dataToProtect = Encoding.Unicode.GetBytes(plainText);
                using (var aes = Aes.Create())
                {
                    var rfc = new Rfc2898DeriveBytes(key, new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d });
                    // The key and the IV come from one PBKDF2 stream: the first 32 bytes give a
                    // 256-bit key and the next 16 the IV, so equal inputs always give equal
                    // tokens.
                    aes.Key = rfc.GetBytes(32);
                    aes.IV = rfc.GetBytes(16);
                    using (var ms = new MemoryStream())
                    {
                        using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(dataToProtect, 0, dataToProtect.Length);
                            // Closing flushes the final padded block into ms before ToArray reads
                            // it.
                            cs.Close();
                        }
                        return Convert.ToBase64String(ms.ToArray());
                    }
                }

            }
            catch (Exception)
            {

                throw;
            }

        }
    }
}
