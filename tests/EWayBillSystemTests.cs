using System;
using System.Security.Cryptography;
using System.Text;
using EWayBillSystem;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.X509;
using Xunit;

namespace Tests
{
    public class EWayBillSystemTests
    {
        // The app key goes to the service RSA-encrypted (PKCS#1 v1.5) with its public key, given
        // as the Base64 body of a PEM "PUBLIC KEY".
        [Fact]
        public void EncryptAsymmetric_OnlyThePrivateKeyOpensIt()
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048))
            {
                RSAParameters p = rsa.ExportParameters(false);
                RsaKeyParameters pub = new RsaKeyParameters(false, new BigInteger(1, p.Modulus), new BigInteger(1, p.Exponent));
                string pem = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(pub).GetDerEncoded());

                string enc = new util().EncryptAsymmetric("app-key-1234", pem);

                Assert.Equal("app-key-1234", Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(enc), false)));
            }
        }

        // Payloads go AES-encrypted with the session key and come back through the same key.
        [Fact]
        public void SymmetricKey_RoundTrip()
        {
            byte[] key = new byte[32];
            new Random(7).NextBytes(key);
            string payload = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"ewbNo\":331001234567}"));
            util u = new util();

            string enc = u.EncryptBySymmetricKey(payload, Convert.ToBase64String(key));

            Assert.NotEqual(payload, enc);
            Assert.Equal(payload, u.DecryptBySymmetricKey(enc, key));
        }

        // Outward and inward supplies have their own sub-supply lists.
        [Fact]
        public void GetSubSupplyType_ByDirection()
        {
            util u = new util();
            Assert.Equal("Export", u.getSubSupplyType("O", 3));
            Assert.Equal("", u.getSubSupplyType("I", 3));
            Assert.Equal("Import", u.getSubSupplyType("I", 2));
        }

        // An e-way bill answer that holds the words "request" or "auth" comes back as it is; only
        // the service's "request auth" asks for the EWB login again.
        [Fact]
        public void GetResponse_KeepsBillHoldingRequestOrAuth()
        {
            string bill = "{\"status\":\"1\",\"data\":{\"ewayBillNo\":331001234567,\"itemList\":[{\"productDesc\":\"request forms, auth copy\"}]}}";
            using (LocalWebApp api = new LocalWebApp(r => r.QueryString["q"] == "bill" ? bill : "error: request auth"))
            {
                // the web request classes read their settings once, which they cannot in a bare request context
                System.Net.WebRequest.Create(api.Url + "?q=bill").GetResponse().Close();
                GSTEWBApis ewb = new GSTEWBApis("29AAAAA0000A1Z5");
                Assert.Equal(bill, GstReportingTests.InRequest(() => ewb.GetResponse(api.Url + "?q=bill")));
                Assert.False(ewb.responseModified);
                Assert.Equal("EWBLOGIN", GstReportingTests.InRequest(() => ewb.GetResponse(api.Url + "?q=login")));
            }
        }
    }
}
