using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;
using PdfSigning;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using X509Extension = Org.BouncyCastle.Asn1.X509.X509Extension;

namespace VELTARACrypto
{
    /// <summary>
    /// Checks a certificate at a given time: its validity period, its chain up to a trusted root of the user's or the
    /// machine's stores, and, when online checking is allowed, its revocation through OCSP or CRLs.
    /// </summary>
    public class CertChecker
    {
        /// <summary>
        /// Verify returns these as ints, and 0 (not a member) means the certificate is good, so no
        /// member may take the value 0.
        /// </summary>
        public enum Status
        {
            ChainBuildingError = 1,
            InvalidInput = 2,
            NoRevocationURL = 3,
            Valid = 4,
            Revoked = 5,
            InvalidSignatureByCA = 6,
            Ok = 7,
            CertificateUnValid = 8,
            NoOCSPURL = 9,
            OtherError = 10,
            UnableToCheckRevocation = 11
        }

        private readonly X509Certificate _cert;
        private readonly DateTime _checkingTime;

        public CertChecker(X509Certificate cert, DateTime checkingTime, bool onlineCheckingAllowed, bool checkOCSP)
        {
            _cert = cert;
            _checkingTime = checkingTime;
            OnlineCheckingAllowed = onlineCheckingAllowed;
            OCSPCheckingAllowed = checkOCSP;
        }

        public bool OnlineCheckingAllowed { get; set; }

        public bool OCSPCheckingAllowed { get; set; }

        /// <summary>
        /// These URLs are added after the certificate's own distribution points, and duplicate URLs
        /// are dropped.
        /// </summary>
        public string[] CrlURLs { get; set; }

        /// <summary>Certificates, besides those of the stores, that the chain may go through; they are not trusted roots.</summary>
        public X509Certificate[] AdditionalCerts { get; set; }

        /// <summary>
        /// 0 when the certificate is good; else the <see cref="Status"/> that says what is wrong with it.
        /// <see cref="Status.Ok"/>: good, but its revocation was not checked because online checking is not allowed.
        /// </summary>
        public int Verify()
        {
            try
            {
                if (_cert == null)
                {
                    return (int)Status.InvalidInput;
                }

                // The validity period is checked at the checking time, not the present time. The
                // same holds for every issuer in the chain.
                if (!_cert.IsValid(_checkingTime))
                {
                    return (int)Status.CertificateUnValid;
                }

                // issuer is the direct signer of the certificate. The OCSP request and the CRL
                // checks are built against its key.
                Status? chainError = CheckChain(out X509Certificate issuer);
                if (chainError.HasValue)
                {
                    return (int)chainError.Value;
                }

                return OnlineCheckingAllowed ? CheckRevocation(issuer) : (int)Status.Ok;
            }
            catch (Exception ex)
            {
                // Any unexpected failure is logged and reported as OtherError rather than thrown
                // to the caller.
                SignHelper.LogError(ex, true);
                return (int)Status.OtherError;
            }
        }

        private Status? CheckChain(out X509Certificate issuer)
        {
            List<X509Certificate> roots = StoreCertificates(StoreName.Root);
            // Roots come first, so when several certificates share a subject name and all verify,
            // the trusted root is chosen.
            List<X509Certificate> authorities = roots.Concat(StoreCertificates(StoreName.CertificateAuthority))
                .Concat(AdditionalCerts ?? new X509Certificate[0]).ToList();
            issuer = null;
            X509Certificate current = _cert;
            // At most 10 steps up. A longer chain, or one that loops between certificates, ends as
            // ChainBuildingError.
            for (int depth = 0; depth < 10; depth++)
            {
                // Subject names alone are not enough, since a renewed CA may have several
                // certificates under one name. The signature decides which one signed.
                var candidates = authorities.Where(c => c.SubjectDN.Equivalent(current.IssuerDN)).ToList();
                X509Certificate signer = candidates.FirstOrDefault(c => IsSignedBy(current, c));
                if (signer == null)
                {
                    // No issuer by name, or a self-signed certificate that is not in the stores,
                    // means no chain. An issuer found by name whose key does not verify the
                    // signature means InvalidSignatureByCA.
                    return candidates.Count == 0 || IsSignedBy(current, current) ? Status.ChainBuildingError : Status.InvalidSignatureByCA;
                }

                if (!signer.IsValid(_checkingTime))
                {
                    return Status.CertificateUnValid;
                }

                // Only the first signer is kept, since revocation is checked for the leaf alone.
                issuer = issuer ?? signer;
                // The walk ends at a self-signed certificate. It is trusted only when it is in a
                // Root store, so one found in the CA store or in AdditionalCerts ends as
                // ChainBuildingError. A root-store certificate that is not self-signed is followed
                // further up.
                if (signer.Equals(current) || roots.Contains(signer) && IsSignedBy(signer, signer))
                {
                    return roots.Contains(signer) ? null : Status.ChainBuildingError;
                }

                current = signer;
            }

            return Status.ChainBuildingError;
        }

        private int CheckRevocation(X509Certificate issuer)
        {
            // Set when OCSP was tried and gave no usable answer. Having no CRL then means
            // UnableToCheckRevocation rather than NoRevocationURL.
            bool unanswered = false;
            string ocspUrl = OCSPCheckingAllowed ? AccessLocation(_cert, X509ObjectIdentifiers.IdADOcsp) : null;
            if (ocspUrl != null)
            {
                // A usable OCSP answer is final, and the CRLs are not fetched.
                int? status = CheckOcsp(ocspUrl, issuer);
                if (status.HasValue)
                {
                    return status.Value;
                }

                unanswered = true;
            }

            var crlUrls = CrlDistributionPoints(_cert).Concat(CrlURLs ?? new string[0]).Distinct().ToList();
            if (crlUrls.Count == 0)
            {
                return unanswered ? (int)Status.UnableToCheckRevocation : (int)Status.NoRevocationURL;
            }

            bool checkedCrl = false;
            foreach (string url in crlUrls)
            {
                X509Crl crl;
                try
                {
                    crl = new X509CrlParser().ReadCrl(Request(url, null, null));
                    // A CRL from another issuer or one already out of date is skipped. Out of date
                    // is measured against the present time, not the checking time.
                    if (crl == null || !crl.IssuerDN.Equivalent(issuer.SubjectDN) || crl.NextUpdate < DateTime.UtcNow)
                    {
                        continue;
                    }

                    // Throws on a bad signature, and the catch below then moves on to the next
                    // URL.
                    crl.Verify(issuer.GetPublicKey());
                }
                catch (Exception ex)
                {
                    SignHelper.LogError(ex, true);
                    continue;
                }

                X509CrlEntry entry = crl.GetRevokedCertificate(_cert.SerialNumber);
                // A revocation dated after the checking time does not count, so a certificate
                // revoked later is still good for that time.
                if (entry != null && entry.RevocationDate <= _checkingTime.ToUniversalTime())
                {
                    return (int)Status.Revoked;
                }

                checkedCrl = true;
            }

            // Good needs at least one CRL that was read and verified, and no CRL may list the
            // certificate.
            return checkedCrl ? 0 : (int)Status.UnableToCheckRevocation;
        }

        /// <summary>0 good, Revoked, or null when the responder gave no usable answer: one signed by the CA or its OCSP signer, to this request, not out of date.</summary>
        private int? CheckOcsp(string url, X509Certificate issuer)
        {
            try
            {
                // The response's CertID must equal this one: SHA-1 hashes of the issuer's name and
                // key, plus the serial number.
                var id = new CertificateID(CertificateID.DigestSha1, issuer, _cert.SerialNumber);
                var generator = new OcspReqGenerator();
                generator.AddRequest(id);
                // The clock's ticks serve as the nonce. The same bytes, wrapped the same way, are
                // compared with the echo below.
                byte[] nonce = BigInteger.ValueOf(DateTime.Now.Ticks).ToByteArray();
                generator.SetRequestExtensions(new X509Extensions(new Dictionary<DerObjectIdentifier, X509Extension>
                {
                    { OcspObjectIdentifiers.PkixOcspNonce, new X509Extension(false, new DerOctetString(new DerOctetString(nonce))) }
                }));
                var response = new OcspResp(Request(url, generator.Generate().GetEncoded(), "application/ocsp-request"));
                // Any non-successful status yields null, so the caller falls back to the CRLs.
                if (response.Status != OcspRespStatus.Successful)
                {
                    return null;
                }

                var basic = (BasicOcspResp)response.GetResponseObject();
                // The issuer is tried first. Otherwise a delegated responder must be in the
                // response, be signed directly by the issuer, carry the OCSP-signing usage, and
                // verify the response.
                X509Certificate responder = new[] { issuer }.Concat(basic.GetCerts())
                    .FirstOrDefault(c => basic.Verify(c.GetPublicKey()) && (c.Equals(issuer) || IsSignedBy(c, issuer)
                        && c.GetExtendedKeyUsage()?.Contains(KeyPurposeID.id_kp_OCSPSigning) == true));
                Asn1OctetString echoed = basic.GetExtensionValue(OcspObjectIdentifiers.PkixOcspNonce);
                // A response without a nonce is accepted, but one with a different nonce is
                // rejected.
                if (responder == null || echoed != null && !echoed.Equals(new DerOctetString(new DerOctetString(nonce))))
                {
                    return null;
                }

                // Only answers for this certificate that are not past their next update count. An
                // unknown status falls through to null.
                foreach (SingleResp single in basic.Responses.Where(r => r.GetCertID().Equals(id) && !(r.NextUpdate < DateTime.UtcNow)))
                {
                    object status = single.GetCertStatus();
                    if (status == CertificateStatus.Good)
                    {
                        return 0;
                    }

                    if (status is RevokedStatus revoked)
                    {
                        // As with CRLs, a revocation after the checking time still counts as good.
                        return revoked.RevocationTime <= _checkingTime.ToUniversalTime() ? (int)Status.Revoked : 0;
                    }
                }
            }
            catch (Exception ex)
            {
                SignHelper.LogError(ex, true);
            }

            return null;
        }

        private static byte[] Request(string url, byte[] body, string contentType)
        {
            var request = WebRequest.Create(url);
            // 15 seconds. With no body the default GET is used; with a body it is a POST, as OCSP
            // needs. Errors are thrown to the callers, which catch them.
            request.Timeout = 15000;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = contentType;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }

            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                var result = new MemoryStream();
                stream.CopyTo(result);
                return result.ToArray();
            }
        }

        private static bool IsSignedBy(X509Certificate cert, X509Certificate issuer)
        {
            try
            {
                cert.Verify(issuer.GetPublicKey());
                return true;
            }
            catch (Exception)
            {
                // Any failure, including an unsupported signature algorithm, counts as not signed.
                return false;
            }
        }

        /// <summary>The certificates of the store of that name, the user's and the machine's.</summary>
        internal static List<X509Certificate> StoreCertificates(StoreName name)
        {
            var result = new List<X509Certificate>();
            // User before machine. A certificate in both is listed twice.
            foreach (StoreLocation location in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
            {
                var store = new X509Store(name, location);
                try
                {
                    store.Open(OpenFlags.ReadOnly);
                    foreach (X509Certificate2 cert in store.Certificates)
                    {
                        result.Add(new X509CertificateParser().ReadCertificate(cert.RawData));
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    store.Close();
                }
            }

            return result;
        }

        private static string AccessLocation(X509Certificate cert, DerObjectIdentifier method)
        {
            Asn1OctetString value = cert.GetExtensionValue(X509Extensions.AuthorityInfoAccess);
            if (value == null)
            {
                return null;
            }

            // Only URI locations count, and the first one for the method is used.
            return AuthorityInformationAccess.GetInstance(Asn1Object.FromByteArray(value.GetOctets())).GetAccessDescriptions()
                .Where(d => d.AccessMethod.Equals(method) && d.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
                .Select(d => DerIA5String.GetInstance(d.AccessLocation.Name).GetString())
                .FirstOrDefault();
        }

        private static IEnumerable<string> CrlDistributionPoints(X509Certificate cert)
        {
            Asn1OctetString value = cert.GetExtensionValue(X509Extensions.CrlDistributionPoints);
            if (value == null)
            {
                return new string[0];
            }

            // Only full names that are URIs count; relative names and other name types are
            // skipped.
            return CrlDistPoint.GetInstance(Asn1Object.FromByteArray(value.GetOctets())).GetDistributionPoints()
                .Where(p => p.DistributionPointName?.Type == DistributionPointName.FullName)
                .SelectMany(p => GeneralNames.GetInstance(p.DistributionPointName.Name).GetNames())
                .Where(n => n.TagNo == GeneralName.UniformResourceIdentifier)
                .Select(n => DerIA5String.GetInstance(n.Name).GetString());
        }
    }
}
