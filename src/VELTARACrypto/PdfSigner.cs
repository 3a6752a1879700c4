using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Signatures;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;
using PdfSigning;
using AttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;
using IOcspClient = iText.Signatures.IOcspClient;
using PdfSignatureAppearance = iText.Signatures.PdfSignatureAppearance;
using Rectangle = iText.Kernel.Geom.Rectangle;

namespace VELTARACrypto
{
    /// <summary>
    /// Writes <c>output</c> as <c>input</c> plus an incremental update that holds one visible signature (SHA-256,
    /// CMS or CAdES, PKCS#1 v1.5 or RSASSA-PSS, with a time-stamp when a TSA client is given), so that signatures
    /// already in the file stay valid.
    /// </summary>
    public class PdfSigner
    {
        private readonly string _input;
        private readonly string _output;
        private readonly X509Certificate2 _cert;

        public PdfSigner(string input, string output, X509Certificate2 cert)
        {
            _input = input;
            _output = output;
            _cert = cert;
            // Defaults are text only and a CMS signature.
            RenderingMode = PdfSignatureAppearance.RenderingMode.DESCRIPTION;
            Standard = iText.Signatures.PdfSigner.CryptoStandard.CMS;
        }

        public string Reason { get; set; }

        public string Location { get; set; }

        public string Contact { get; set; }

        public string SignatureDescription { get; set; }

        public PdfSignatureAppearance.RenderingMode RenderingMode { get; set; }

        /// <summary>The size of the description's text; 0 fits the text into the rectangle.</summary>
        public int DescriptionFontSize { get; set; }

        public bool DescriptionStyleItalic { get; set; }

        public Color TextColor { get; set; }

        public bool RSAPSSMode { get; set; }

        public iText.Signatures.PdfSigner.CryptoStandard Standard { get; set; }

        public ImageData SignatureImage { get; set; }

        public static bool IsPDF(string path)
        {
            try
            {
                var header = new byte[1024];
                using (FileStream stream = File.OpenRead(path))
                {
                    int read = stream.Read(header, 0, header.Length);
                    // The header is looked for anywhere in the first 1024 bytes, not only at the
                    // start. Any read failure means not a PDF.
                    return Encoding.ASCII.GetString(header, 0, read).Contains("%PDF-");
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Rectangle GetPageSize(int page)
        {
            var reader = new PdfReader(_input);
            try
            {
                iTextSharp.text.Rectangle size = reader.GetPageSize(page);
                // iTextSharp rectangles are given by corners, while this type takes the lower-left
                // corner plus width and height.
                return new Rectangle(size.Left, size.Bottom, size.Width, size.Height);
            }
            finally
            {
                reader.Close();
            }
        }

        public int GetNumberOfPages()
        {
            var reader = new PdfReader(_input);
            try
            {
                return reader.NumberOfPages;
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>The signer's text of a signature: signer, e-mail, organisation and signing time, each with its label or not.</summary>
        public static string GetDefaultDescription(X509Certificate2 cert, bool showLabel, bool showEmail, bool showOrg, bool showDate)
        {
            var info = new CertInfo(cert);
            // The common name is always the first line. Other lines appear only when asked for and
            // not empty.
            var lines = new List<string> { (showLabel ? StringTable.ReadString(21026) : "") + info.CommonName };
            if (showEmail && !string.IsNullOrEmpty(info.Email))
            {
                lines.Add((showLabel ? StringTable.ReadString(19307) : "") + info.Email);
            }

            if (showOrg && !string.IsNullOrEmpty(info.O))
            {
                lines.Add((showLabel ? StringTable.ReadString(19288) : "") + info.O);
            }

            if (showDate)
            {
                lines.Add((showLabel ? StringTable.ReadString(6033) : "") + DateTime.Now.ToString(StringTable.ReadString(6062)));
            }

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>Signs in the rectangle (x, y, width, height) of the page, in PDF user space points.</summary>
        public void Sign(int page, int x, int y, int width, int height, ITSAClient tsaClient, IOcspClient ocspClient)
        {
            List<BcCertificate> chain = CertificateChain();
            var reader = new PdfReader(_input);
            try
            {
                using (var output = new FileStream(_output, FileMode.Create))
                {
                    // Append mode writes an incremental update, so earlier signatures keep
                    // covering unchanged bytes. '\0' keeps the file's PDF version.
                    PdfStamper stamper = PdfStamper.CreateSignature(reader, output, '\0', null, true);
                    iTextSharp.text.pdf.PdfSignatureAppearance appearance = stamper.SignatureAppearance;
                    appearance.Reason = Reason;
                    appearance.Location = Location;
                    appearance.Contact = Contact;
                    // This local time goes into the signature dictionary. For CAdES it is the only
                    // signing time, since the signing-time attribute is removed.
                    appearance.SignDate = DateTime.Now;
                    // Only layers 0 and 2 are written, and everything is drawn on layer 2.
                    appearance.Acro6Layers = true;
                    // Corners, so x + width and y + height. A null field name lets iText name the
                    // new field.
                    appearance.SetVisibleSignature(new iTextSharp.text.Rectangle(x, y, x + width, y + height), page, null);
                    DrawAppearance(appearance.GetLayer(2), width, height);
                    // Bytes reserved for the signature container. For example, two certificates of
                    // 1500 and 1200 bytes with no TSA give 8192 + 2700 = 10892. A container that
                    // is larger than the reserve makes signing fail.
                    int estimatedSize = 8192 + chain.Sum(c => c.GetEncoded().Length) + (tsaClient == null ? 0 : tsaClient.GetTokenSizeEstimate() + 4096);
                    MakeSignature.SignExternalContainer(appearance, new SignatureContainer(this, chain, tsaClient), estimatedSize);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        private void DrawAppearance(PdfTemplate layer, float width, float height)
        {
            const float margin = 2;
            var textArea = new iTextSharp.text.Rectangle(margin, margin, width - margin, height - margin);
            if (RenderingMode != PdfSignatureAppearance.RenderingMode.DESCRIPTION && SignatureImage != null)
            {
                iTextSharp.text.Rectangle imageArea = textArea;
                if (RenderingMode == PdfSignatureAppearance.RenderingMode.GRAPHIC_AND_DESCRIPTION)
                {
                    // The image takes the left half and the text the right half. For a width of
                    // 200, the image spans 2 to 98 and the text 102 to 198. For GRAPHIC the image
                    // fills the whole area.
                    imageArea = new iTextSharp.text.Rectangle(margin, margin, width / 2 - margin, height - margin);
                    textArea = new iTextSharp.text.Rectangle(width / 2 + margin, margin, width - margin, height - margin);
                }

                Image image = Image.GetInstance(SignatureImage.Image);
                // The image is scaled to fit while keeping its proportions, then centred in its
                // area.
                image.ScaleToFit(imageArea.Width, imageArea.Height);
                image.SetAbsolutePosition(imageArea.Left + (imageArea.Width - image.ScaledWidth) / 2,
                    imageArea.Bottom + (imageArea.Height - image.ScaledHeight) / 2);
                layer.AddImage(image);
            }

            if (RenderingMode != PdfSignatureAppearance.RenderingMode.GRAPHIC && !string.IsNullOrEmpty(SignatureDescription))
            {
                // The font comes from the resources and is embedded with Identity-H, so any
                // Unicode text in the description can be shown.
                BaseFont times = BaseFont.CreateFont("times.ttf", BaseFont.IDENTITY_H, BaseFont.EMBEDDED, true, Resources2.times, null);
                var font = new Font(times, DescriptionFontSize, DescriptionStyleItalic ? Font.ITALIC : Font.NORMAL,
                    TextColor == null ? BaseColor.Black : TextColor.BaseColor);
                // Go consumes a column's text, so each try needs a fresh column.
                ColumnText Column()
                {
                    var column = new ColumnText(layer) { UseAscender = true };
                    column.SetSimpleColumn(new Phrase(SignatureDescription, font), textArea.Left, textArea.Bottom, textArea.Right, textArea.Top,
                        font.Size * 1.15f, Element.ALIGN_LEFT);
                    return column;
                }

                // A size of 0 fits the text: the largest size at which all of it goes into the area.
                if (DescriptionFontSize <= 0)
                {
                    // Go(true) only simulates layout. Starting at the area's height, the size
                    // steps down 0.5 at a time until the text fits or the size reaches 1. At 1 the
                    // text is drawn even if it does not fit.
                    for (font.Size = textArea.Height; font.Size > 1 && ColumnText.HasMoreText(Column().Go(true)); font.Size -= 0.5f)
                    {
                    }
                }

                Column().Go();
            }
        }

        /// <summary>The signer's certificate and its issuers found in the user's and the machine's stores.</summary>
        private List<BcCertificate> CertificateChain()
        {
            var chain = new List<BcCertificate> { new X509CertificateParser().ReadCertificate(_cert.RawData) };
            List<BcCertificate> known = CertChecker.StoreCertificates(StoreName.CertificateAuthority)
                .Concat(CertChecker.StoreCertificates(StoreName.Root)).ToList();

            // The walk stops at a self-issued certificate, after 10 certificates, or when no
            // issuer is found. Issuers are matched by name only, and the CA store is searched
            // before Root.
            for (BcCertificate last = chain[0]; !last.IssuerDN.Equivalent(last.SubjectDN) && chain.Count < 10;)
            {
                BcCertificate issuer = known.FirstOrDefault(c => c.SubjectDN.Equivalent(last.IssuerDN));
                if (issuer == null)
                {
                    break;
                }

                chain.Add(issuer);
                last = issuer;
            }

            return chain;
        }

        /// <summary>The CMS signature of the signed byte ranges, made with BouncyCastle.</summary>
        private class SignatureContainer : IExternalSignatureContainer
        {
            private readonly PdfSigner _signer;
            private readonly List<BcCertificate> _chain;
            private readonly ITSAClient _tsaClient;

            public SignatureContainer(PdfSigner signer, List<BcCertificate> chain, ITSAClient tsaClient)
            {
                _signer = signer;
                _chain = chain;
                _tsaClient = tsaClient;
            }

            public void ModifySigningDictionary(PdfDictionary signDic)
            {
                signDic.Put(PdfName.Filter, PdfName.AdobePpklite);
                // The SubFilter tells readers how to read the container, so it must match
                // Standard.
                signDic.Put(PdfName.Subfilter, _signer.Standard == iText.Signatures.PdfSigner.CryptoStandard.CADES
                    ? new PdfName("ETSI.CAdES.detached")
                    : PdfName.AdbePkcs7Detached);
            }

            public byte[] Sign(Stream data)
            {
                // The range stream ends with -1, as Java's streams do, so it is read by hand.
                var content = new MemoryStream();
                var buffer = new byte[8192];
                for (int read; (read = data.Read(buffer, 0, buffer.Length)) > 0;)
                {
                    content.Write(buffer, 0, read);
                }

                // PKCS#1 v1.5 is signed by the key itself, which may not be exported (a token's, or one kept non-exportable);
                // RSASSA-PSS, which Mono's RSA does not sign, by BouncyCastle with the key's parameters.
                var rsa = (RSA)_signer._cert.PrivateKey;
                ISignatureFactory signatureFactory = _signer.RSAPSSMode
                    ? new Asn1SignatureFactory("SHA256WITHRSAANDMGF1", DotNetUtilities.GetRsaKeyPair(rsa.ExportParameters(true)).Private)
                    : new KeySignatureFactory(rsa);
                var signedAttributes = new Dictionary<DerObjectIdentifier, object>();
                if (_signer.Standard == iText.Signatures.PdfSigner.CryptoStandard.CADES)
                {
                    // CAdES requires the signing-certificate-v2 attribute, which ties the signer's
                    // certificate to the signature by its SHA-256 hash and its issuer and serial.
                    BcCertificate cert = _chain[0];
                    var certId = new EssCertIDv2(DigestUtilities.CalculateDigest("SHA256", cert.GetEncoded()),
                        new IssuerSerial(new GeneralNames(new GeneralName(cert.IssuerDN)), new DerInteger(cert.SerialNumber)));
                    signedAttributes[PkcsObjectIdentifiers.IdAASigningCertificateV2] = new Org.BouncyCastle.Asn1.Cms.Attribute(
                        PkcsObjectIdentifiers.IdAASigningCertificateV2, new DerSet(new SigningCertificateV2(new[] { certId })));
                }

                var generator = new CmsSignedDataGenerator();
                generator.AddSignerInfoGenerator(new SignerInfoGeneratorBuilder()
                    .WithSignedAttributeGenerator(new SignedAttributes(signedAttributes, _signer.Standard == iText.Signatures.PdfSigner.CryptoStandard.CADES))
                    .Build(signatureFactory, _chain[0]));
                generator.AddCertificates(CollectionUtilities.CreateStore(_chain));
                // Detached: the signed bytes are the PDF's byte ranges, so they are not embedded
                // in the container.
                CmsSignedData signed = generator.Generate(new CmsProcessableByteArray(content.ToArray()), false);

                if (_tsaClient != null)
                {
                    SignerInformation signerInfo = signed.GetSignerInfos().GetSigners().Cast<SignerInformation>().First();
                    // The time-stamp covers a hash of the signature value, made with the TSA
                    // client's own digest algorithm.
                    byte[] imprint = DigestUtilities.DoFinal(_tsaClient.GetMessageDigest(), signerInfo.GetSignature());
                    Asn1Object token = Asn1Object.FromByteArray(_tsaClient.GetTimeStampToken(imprint));
                    var unsigned = new AttributeTable(new Asn1EncodableVector(new Org.BouncyCastle.Asn1.Cms.Attribute(
                        PkcsObjectIdentifiers.IdAASignatureTimeStampToken, new DerSet(token))));
                    // Unsigned attributes lie outside the signed data, so adding the token leaves
                    // the signature valid.
                    signerInfo = SignerInformation.ReplaceUnsignedAttributes(signerInfo, unsigned);
                    signed = CmsSignedData.ReplaceSigners(signed, new SignerInformationStore(signerInfo));
                }

                return signed.GetEncoded();
            }
        }

        /// <summary>SHA-256 with RSA (PKCS#1 v1.5), signed by the .NET key of the certificate.</summary>
        private class KeySignatureFactory : ISignatureFactory, IStreamCalculator<IBlockResult>
        {
            private readonly RSA _key;
            private readonly MemoryStream _data = new MemoryStream();

            public KeySignatureFactory(RSA key)
            {
                _key = key;
            }

            public object AlgorithmDetails
            {
                // PKCS#1 v1.5 algorithm identifiers carry NULL parameters.
                get { return new AlgorithmIdentifier(PkcsObjectIdentifiers.Sha256WithRsaEncryption, DerNull.Instance); }
            }

            public Stream Stream
            {
                // The generator writes the signed attributes here, and GetResult signs what was
                // collected.
                get { return _data; }
            }

            public IStreamCalculator<IBlockResult> CreateCalculator()
            {
                // A new instance per calculation, so each one starts with an empty buffer.
                return new KeySignatureFactory(_key);
            }

            public IBlockResult GetResult()
            {
                return new SimpleBlockResult(_key.SignData(_data.ToArray(), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
        }

        /// <summary>The standard signed attributes; CAdES adds its own and leaves out the signing time, which lives in the signature dictionary.</summary>
        private class SignedAttributes : DefaultSignedAttributeTableGenerator
        {
            private readonly bool _cades;

            public SignedAttributes(Dictionary<DerObjectIdentifier, object> attributes, bool cades)
                : base(new AttributeTable(attributes))
            {
                _cades = cades;
            }

            public override AttributeTable GetAttributes(IDictionary<CmsAttributeTableParameter, object> parameters)
            {
                AttributeTable table = base.GetAttributes(parameters);
                // The base table holds content type, message digest and signing time, plus the
                // attributes passed in.
                return _cades ? table.Remove(CmsAttributes.SigningTime) : table;
            }
        }
    }
}
