/*
 * Wraps a store certificate and reads its subject fields once, at construction, by parsing the
 * distinguished-name string with BouncyCastle's X509Name. Locality falls back to state or
 * province, and the e-mail comes from the certificate's own name lookup.
 */
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;

namespace VELTARACrypto
{
    /// <summary>
    /// A certificate of the user's store with the subject parts the signing windows show.
    /// </summary>
    public class CertInfo
    {
        public CertInfo(X509Certificate2 cert)
        {
            X509 = cert;
            // Zero (None) when the certificate has no key-usage extension.
            KeyUsages = cert.Extensions.OfType<X509KeyUsageExtension>().Select(e => e.KeyUsages).FirstOrDefault();
            var subject = new X509Name(cert.SubjectName.Name);
            CommonName = SubjectPart(subject, X509Name.CN);
            O = SubjectPart(subject, X509Name.O);
            Location = SubjectPart(subject, X509Name.L) ?? SubjectPart(subject, X509Name.ST);
            Email = cert.GetNameInfo(X509NameType.EmailName, false);
        }

        public X509Certificate2 X509 { get; }

        public X509KeyUsageFlags KeyUsages { get; }

        public string CommonName { get; }

        public string O { get; }

        public string Email { get; }

        public string Location { get; }

        private static string SubjectPart(X509Name subject, Org.BouncyCastle.Asn1.DerObjectIdentifier part)
        {
            // First value when the subject repeats an attribute; null when it has none.
            return subject.GetValueList(part).FirstOrDefault();
        }

        public override string ToString()
        {
            // Example: CN=An, O=Example Ltd gives "An - Example Ltd"; with no O, just the common
            // name, which may itself be null.
            return string.IsNullOrEmpty(O) ? CommonName : CommonName + " - " + O;
        }
    }
}
