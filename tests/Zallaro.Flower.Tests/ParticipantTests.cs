/*
 * Tests how participant web-service requests are built from the DataSet that describes a service:
 * how the URL is put together from the method and parameters, and which credentials or headers
 * each AuthenticationType adds. Passwords go in encrypted by the local Encrypt helper and must
 * come out decrypted on the request. For that to work, the helper has to produce exactly the
 * format the decrypting code reads.
 */
using System;
using System.Data;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Xunit;
using Zallaro.Flower.Participant;
using Zallaro.Flower.Participant.ParticipantModel;

namespace Zallaro.Flower.Tests
{
    public class ParticipantTests
    {
        /// <summary>Encrypts as the stored passwords are: Base64(IV || AES-256-CBC), key SHA-256 of EncryptKey.</summary>
        private static string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                // Must be the configured EncryptKey; with any other string the NT and NORMAL
                // password assertions fail.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes("flower-test-key"));
                // Each call gets a new random IV, so equal texts give different ciphertexts; the
                // IV is written in front of the data so the reader can split it off.
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                // Layout: the IV's 16 bytes, then the cipher blocks.
                byte[] data = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(data, 0);
                cipher.CopyTo(data, aes.IV.Length);
                return Convert.ToBase64String(data);
            }
        }

        /// <summary>The three tables usp_Participant_GetWSInfo returns.</summary>
        private static DataSet WsInfo(string url, string method, string name, string password, params string[] paras)
        {
            DataSet ds = new DataSet();
            DataTable info = ds.Tables.Add();
            info.Columns.Add("AUTHENTICATION_TYPE");
            info.Columns.Add("URL");
            info.Columns.Add("METHOD");
            // The NONE written here does not choose the behaviour: each test picks the factory by
            // its own AuthenticationType.
            info.Rows.Add("NONE", url, method);
            DataTable para = ds.Tables.Add();
            para.Columns.Add("PARA_NAME");
            para.Columns.Add("PARA_VALUE");
            // paras is read as name, value pairs, so an odd count would index past the end.
            for (int i = 0; i < paras.Length; i += 2)
            {
                para.Rows.Add(paras[i], paras[i + 1]);
            }
            DataTable account = ds.Tables.Add();
            account.Columns.Add("NAME");
            account.Columns.Add("PASSWORD");
            account.Rows.Add(name, password);
            return ds;
        }

        /// <summary>
        /// With a method, the URL becomes base/method? followed by name=value&amp; for each
        /// parameter, keeping the trailing &amp;. An empty method with no parameters leaves the
        /// base URL unchanged.
        /// </summary>
        [Theory]
        [InlineData("GetApprovers", new[] { "form", "F1", "no", "7" }, "http://ws.local/Flow.asmx/GetApprovers?form=F1&no=7&")]
        [InlineData("", new string[0], "http://ws.local/Flow.asmx")]
        public void WebServiceUrlJoinsMethodAndParameters(string method, string[] paras, string expected)
        {
            Assert.Equal(expected, MDWebService.GetWSUrl(WsInfo("http://ws.local/Flow.asmx", method, "", "", paras)));
        }

        [Fact]
        public void NoAuthenticationSendsNeitherCredentialsNorHeaders()
        {
            // NONE ignores the account row, even though it holds a name and an encrypted password.
            WebRequest request = WebRequestFactory.Factory(AuthenticationType.NONE)
                .GetWebRequest(WsInfo("http://ws.local/Flow.asmx", "Get", "CORP\\alice", Encrypt("secret")));
            Assert.Equal("http://ws.local/Flow.asmx/Get", request.RequestUri.ToString());
            Assert.Null(request.Credentials);
            Assert.Null(request.Headers["name"]);
            Assert.Null(request.Headers["password"]);
        }

        [Fact]
        public void NtAuthenticationSendsDomainCredentialsWithTheDecryptedPassword()
        {
            // The name is split at the backslash into domain CORP and user alice; the colon inside
            // the password survives decryption.
            WebRequest request = WebRequestFactory.Factory(AuthenticationType.NT)
                .GetWebRequest(WsInfo("http://ws.local/Flow.asmx", "Get", "CORP\\alice", Encrypt("s3cret:x")));
            NetworkCredential credential = (NetworkCredential)request.Credentials;
            Assert.Equal("CORP", credential.Domain);
            Assert.Equal("alice", credential.UserName);
            Assert.Equal("s3cret:x", credential.Password);
            Assert.Equal("http://ws.local/Flow.asmx/Get", request.RequestUri.ToString());
        }

        /// <summary>
        /// A plain name goes into the default name header and the password into password. A name
        /// written as Header:value, or a Header: prefix before the ciphertext, sets the header
        /// names instead.
        /// </summary>
        [Theory]
        [InlineData("alice", "", "name", "password")]
        [InlineData("X-User:alice", "X-Pass:", "X-User", "X-Pass")]
        public void NormalAuthenticationSendsUserAndDecryptedPasswordHeaders(string name, string passwordPrefix, string userHeader, string passwordHeader)
        {
            WebRequest request = WebRequestFactory.Factory(AuthenticationType.NORMAL)
                .GetWebRequest(WsInfo("http://ws.local/Flow.asmx", "Get", name, passwordPrefix + Encrypt("secret")));
            Assert.Equal("alice", request.Headers[userHeader]);
            Assert.Equal("secret", request.Headers[passwordHeader]);
            Assert.Null(request.Credentials);
        }
    }
}
