// Stand-in for iText 7's iText.Signatures: the signing types Security names, and a time-stamp client that asks
// an RFC 3161 service for a token with BouncyCastle.
using System;
using System.IO;
using System.Net;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;

namespace iText.Signatures
{
    /// <summary>
    /// Only the enum here; iText's PdfSigner also signs documents.
    /// </summary>
    public class PdfSigner
    {
        public enum CryptoStandard
        {
            CMS,
            CADES
        }
    }

    public class PdfSignatureAppearance
    {
        public enum RenderingMode
        {
            DESCRIPTION,
            GRAPHIC,
            GRAPHIC_AND_DESCRIPTION
        }
    }

    public interface IOcspClient
    {
    }

    public interface ITSAClient
    {
        int GetTokenSizeEstimate();

        IDigest GetMessageDigest();

        byte[] GetTimeStampToken(byte[] imprint);
    }

    public class TSAClientBouncyCastle : ITSAClient
    {
        /// <summary>The digest when the caller names none, as iText's own default.</summary>
        private const string DefaultDigestAlgorithm = "SHA-256";

        private readonly string tsaUrl;
        private readonly string tsaUsername;
        private readonly string tsaPassword;
        private readonly int tokenSizeEstimate;
        private readonly string digestAlgorithm;

        public TSAClientBouncyCastle(string url, string username, string password, int tokSzEstimate, string digestAlgorithm)
        {
            tsaUrl = url;
            tsaUsername = username;
            tsaPassword = password;
            tokenSizeEstimate = tokSzEstimate;
            this.digestAlgorithm = string.IsNullOrEmpty(digestAlgorithm) ? DefaultDigestAlgorithm : digestAlgorithm;
        }

        public int GetTokenSizeEstimate()
        {
            // Always the constructor's value here; iText's client raises its estimate to the last
            // token's length plus 32 after each request.
            return tokenSizeEstimate;
        }

        public IDigest GetMessageDigest()
        {
            return DigestUtilities.GetDigest(digestAlgorithm);
        }

        public byte[] GetTimeStampToken(byte[] imprint)
        {
            var generator = new TimeStampRequestGenerator();
            generator.SetCertReq(true);
            TimeStampRequest request = generator.Generate(DigestUtilities.GetObjectIdentifier(digestAlgorithm).Id, imprint,
                BigInteger.ValueOf(DateTime.Now.Ticks));
            byte[] body = request.GetEncoded();

            var http = WebRequest.Create(tsaUrl);
            http.Method = "POST";
            http.ContentType = "application/timestamp-query";
            if (!string.IsNullOrEmpty(tsaUsername))
            {
                http.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(tsaUsername + ":" + tsaPassword));
            }

            using (Stream requestStream = http.GetRequestStream())
            {
                requestStream.Write(body, 0, body.Length);
            }

            var reply = new MemoryStream();
            using (WebResponse response = http.GetResponse())
            using (Stream responseStream = response.GetResponseStream())
            {
                responseStream.CopyTo(reply);
            }

            var timeStampResponse = new TimeStampResponse(reply.ToArray());
            timeStampResponse.Validate(request);
            if (timeStampResponse.TimeStampToken == null)
            {
                throw new IOException("The time-stamp service gave no token: " + timeStampResponse.GetStatusString());
            }

            return timeStampResponse.TimeStampToken.GetEncoded();
        }
    }
}
