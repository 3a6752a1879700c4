/*
 * Sets up a certificate authority for tests: a self-signed CA, a CAServer on a free loopback port
 * serving its OCSP, CRL and time-stamp paths, and signer certificates issued by the CA. The
 * constructor issues the CA before creating the server, because Issue reads the server only for
 * signer certificates, whose OCSP and CRL addresses name it. Each certificate put into a
 * CurrentUser store is recorded in _added and each key container in _keys. Dispose uses both lists
 * to remove them and then stops the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CAServices;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace Security.Tests
{
    /// <summary>
    /// A test CA trusted in the user's Root store, its online services (the CAServices stand-in) on 127.0.0.1, and
    /// signing certificates put into the user's My store with their keys; all taken away again at Dispose.
    /// </summary>
    internal sealed class TestPki : IDisposable
    {
        /// <summary>
        /// Shared by key generation and serial numbers.
        /// </summary>
        private static readonly SecureRandom Random = new SecureRandom();
        private readonly List<(StoreName, X509Certificate2)> _added = new List<(StoreName, X509Certificate2)>();
        private readonly List<RSACryptoServiceProvider> _keys = new List<RSACryptoServiceProvider>();
        private readonly AsymmetricCipherKeyPair _caKey = NewKey();

        public TestPki(bool trusted = true)
        {
            // Eight hex characters of a new GUID keep the CA names of two live instances apart, as
            // when an untrusted instance runs beside a trusted one; the null issuer makes the CA
            // self-signed.
            Ca = Issue("CN=Test CA " + Guid.NewGuid().ToString("N").Substring(0, 8) + ", C=VN", _caKey.Public, null, _caKey.Private,
                DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddYears(5), true);
            // Binding port 0 lets the system pick a free port; the listener is stopped at once so
            // the server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = new CAServer(Ca, _caKey.Private, port);
            Server.Start();
            if (trusted)
            {
                // Only a trusted instance puts its CA into the Root store.
                Add(StoreName.Root, new X509Certificate2(Ca.GetEncoded()));
            }
        }

        public BcCertificate Ca { get; }

        public CAServer Server { get; }

        /// <summary>A certificate with non-repudiation whose AIA and CDP name the stand-in, with its key, in the user's My store.</summary>
        public X509Certificate2 AddSigner(string subject, DateTime notBefore, DateTime notAfter)
        {
            AsymmetricCipherKeyPair key = NewKey();
            BcCertificate cert = Issue(subject, key.Public, Ca, _caKey.Private, notBefore, notAfter, false);
            // Mono's store finds a certificate's key in the key container named after the hash its signature signs.
            string containerName = BitConverter.ToString(DigestUtilities.CalculateDigest("SHA256", cert.GetTbsCertificate())).Replace("-", "");
            var container = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = containerName });
            container.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)key.Private));
            // Keeps the key in the named container until Dispose removes it.
            container.PersistKeyInCsp = true;
            _keys.Add(container);
            var added = new X509Certificate2(cert.GetEncoded());
            Add(StoreName.My, added);
            // Opened again, the store reads the certificate from its file with its key, as a program started afterwards would.
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            // Passing false to Find also returns certificates that are not valid, such as the
            // expired signer.
            X509Certificate2 signer = store.Certificates.Find(X509FindType.FindByThumbprint, added.Thumbprint, false)[0];
            store.Close();
            return signer;
        }

        public void Revoke(X509Certificate2 cert)
        {
            // The serial is a hex string; radix 16 turns it into the number the server revokes.
            Server.Revoke(new BigInteger(cert.SerialNumber, 16));
        }

        public void Dispose()
        {
            // Removes each added certificate from the store it was put into.
            foreach ((StoreName name, X509Certificate2 cert) in _added)
            {
                var store = new X509Store(name, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                store.Remove(cert);
                store.Close();
            }

            foreach (RSACryptoServiceProvider key in _keys)
            {
                // Turning persistence off before Clear deletes the key container rather than
                // leaving it behind.
                key.PersistKeyInCsp = false;
                key.Clear();
            }

            Server.Dispose();
        }

        private void Add(StoreName name, X509Certificate2 cert)
        {
            var store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(cert);
            store.Close();
            _added.Add((name, cert));
        }

        private static AsymmetricCipherKeyPair NewKey()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(Random, 2048));
            // Mono's store leaves out a key container whose private numbers are a byte short of their full length, so
            // such a key is drawn again.
            while (true)
            {
                AsymmetricCipherKeyPair key = generator.GenerateKeyPair();
                var numbers = (RsaPrivateCrtKeyParameters)key.Private;
                // 2048 bits are 256 bytes, so a byte short is at most 2040 bits; the private
                // exponent must exceed 2040 bits, and the 1024-bit primes, exponents and
                // coefficient must exceed 1016.
                if (numbers.Exponent.BitLength > 2040 && new[] { numbers.P, numbers.Q, numbers.DP, numbers.DQ, numbers.QInv }.All(n => n.BitLength > 1016))
                {
                    return key;
                }
            }
        }

        private BcCertificate Issue(string subject, AsymmetricKeyParameter publicKey, BcCertificate issuer, AsymmetricKeyParameter issuerKey,
            DateTime notBefore, DateTime notAfter, bool ca)
        {
            var generator = new X509V3CertificateGenerator();
            // A 64-bit random number plus one, so the serial is never zero.
            generator.SetSerialNumber(new BigInteger(64, Random).Add(BigInteger.One));
            // Without an issuer the subject names itself, as the self-signed CA needs.
            generator.SetIssuerDN(issuer?.SubjectDN ?? new X509Name(subject));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetNotBefore(notBefore);
            generator.SetNotAfter(notAfter);
            generator.SetPublicKey(publicKey);
            generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(ca));
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(ca
                ? KeyUsage.KeyCertSign | KeyUsage.CrlSign
                : KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            // Only signer certificates name the server's ocsp and crl paths, so issuing the CA
            // never touches Server.
            if (!ca)
            {
                generator.AddExtension(X509Extensions.AuthorityInfoAccess, false, new AuthorityInformationAccess(X509ObjectIdentifiers.OcspAccessMethod,
                    new GeneralName(GeneralName.UniformResourceIdentifier, Server.BaseUrl + "ocsp")));
                generator.AddExtension(X509Extensions.CrlDistributionPoints, false, new CrlDistPoint(new[] { new DistributionPoint(
                    new DistributionPointName(new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, Server.BaseUrl + "crl"))), null, null) }));
            }

            // Signed with the issuer's key, or with the CA's own key when self-signed.
            return generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", issuerKey));
        }
    }
}
