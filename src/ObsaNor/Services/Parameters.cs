/*
 * Plain data holders passed into and returned from signing, verification, upload and encryption
 * operations. Parameter types expose settable properties, while most result types expose public
 * fields that carry a Status and a Message. Several types nest others: KeyValue lists carry
 * metadata on the file-signing parameters, and JsonCertInfo describes a certificate inside
 * JsonCertResult, JsonXmlVerificationResult and SignatureInfo. StatusDescription reports each
 * check inside SignatureStatusDetails and CMS_VERIRY_RV. No type holds logic or validation, so
 * unset members keep their defaults: null for strings, lists and nested objects, zero for ints and
 * false for bool.
 */
using System.Collections.Generic;

namespace ObsaNor.Services
{
    public class VersionResult
    {
        public int Status;
        public string Message;
        public string Version;
    }
    /// <summary>
    /// Every member is a string, so the hash value and its algorithm travel as text rather than as
    /// bytes.
    /// </summary>
    public class RSAParameter
    {
        public string Encode { get; set; }
        public string HashValue { get; set; }
        public string HashAlg { get; set; }
        public string SignerInfo { get; set; }
        public string SignAPI { get; set; }
        public string SessionInfo { get; set; }
    }
    public class RSAResult
    {
        public int Status;
        public string Message;
        public string HashValue;
        public string Signature;
    }
    public class UploadResult
    {
        /// <summary>
        /// Status here is a bool, unlike the int Status of the other result types, so code that
        /// handles results generically must treat this type separately.
        /// </summary>
        public bool Status;
        public string Message;
        public string FileName;
        public string FileServer;
    }
    public class FileSignParameter
    {
        public string FileUploadHandler { get; set; }
        public string SessionId { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// The metadata list starts out null, so consumers must check it before iterating.
        /// </summary>
        public List<KeyValue> MetaData { get; set; }
        public string DocNumber { get; set; }
        /// <summary>
        /// IssuedDate is kept as a string, and nothing here parses it or checks its format.
        /// </summary>
        public string IssuedDate { get; set; }
    }
    public class SignCopyParameter
    {
        public string FileUploadHandler { get; set; }
        public string SessionId { get; set; }
        public string FileName { get; set; }
        public List<KeyValue> MetaData { get; set; }
        public int Form { get; set; }
    }

    public class SignPhieuTrinhParameter
    {
        public string FileUploadHandler { get; set; }
        public string SessionId { get; set; }
        public string FileName { get; set; }
        public List<KeyValue> MetaData { get; set; }
        public int Type { get; set; }
    }

    public class FileVerifyParameter
    {
        public string SessionId { get; set; }
        public string FileName { get; set; }
    }
    public class FileSignWPParameter
    {
        public string FileUploadHandler { get; set; }
        public string SessionId { get; set; }
        public string FileName { get; set; }
        public List<KeyValue> MetaData { get; set; }
        /// <summary>
        /// The five integer members PAGE through HEIGHT default to zero when a caller leaves them
        /// unset, and nothing here checks their range.
        /// </summary>
        public int PAGE { get; set; }
        public int LLX { get; set; }
        public int LLY { get; set; }
        public int WIDTH { get; set; }
        public int HEIGHT { get; set; }
    }
    public class FileSignResult
    {
        public int Status;
        public string Message;
        public string FileName;
        public string FileServer;
        public string DocumentNumber;
        public string DocumentDate;
        /// <summary>
        /// Stamped is an int rather than a bool, and the class places no limit on its values.
        /// </summary>
        public int Stamped;
    }
    public class FileVerifyResult
    {
        public int Status;
        public string Message;
        public string FileName;
    }
    /// <summary>
    /// A mutable pair with public fields; nothing prevents duplicate Key entries inside a MetaData
    /// list.
    /// </summary>
    public class KeyValue
    {
        public string Key;
        public string Value;
    }
    public class XMLVerifyParameter
    {
        public string SessionId { get; set; }
        public string FileName { get; set; }
    }
    public class JsonCertInfo
    {
        public string Subject { get; set; }
        public string Email { get; set; }
        public string Issuer { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// The validity dates stay as strings, so comparing them as dates requires the consumer to
        /// parse them first.
        /// </summary>
        public string ValidFrom { get; set; }
        public string ValidTo { get; set; }
        public string Base64Data { get; set; }
        public string Thumbprint { get; set; }
    }
    public class JsonCertResult
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public JsonCertInfo CertInfo { get; set; }
    }

    public class XmlSignVerifyParameter
    {
        public string Format { get; set; }
        public string Data { get; set; }
        /// <summary>
        /// Data, P12 and P12Password are all strings, so any binary content must arrive already
        /// encoded as text.
        /// </summary>
        public string P12 { get; set; }
        public string P12Password { get; set; }
    }
    public class JsonXmlVerificationResult
    {
        public int Status { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// SignatureValidation is an int kept separate from Status, so the outcome of the operation
        /// and the outcome of the signature check are reported apart.
        /// </summary>
        public int SignatureValidation { get; set; }
        public JsonCertInfo SigningCertInfo { get; set; }
        public string SigningTime { get; set; }
        public JsonCertInfo TSACertInfo { get; set; }
        public string TimestampValue { get; set; }
    }

    public class CMS_VERIFY_PRMS
    {
        public string Encode;
        public string SignerCert;
        public string Base64Content;
        public string Signature;
    }

    /// <summary>
    /// Pairs a numeric status with its text. SignatureStatusDetails holds one instance per check,
    /// and CMS_VERIRY_RV holds one for the overall result.
    /// </summary>
    public class StatusDescription
    {
        public int Status { get; set; }
        public string Description { get; set; }
    }
    public class SignatureInfo
    {
        public string SigningTime { get; set; }
        public JsonCertInfo SignerCert { get; set; }
        public JsonCertInfo TSACert { get; set; }
        public string TspValue { get; set; }
    }
    public class SignatureStatusDetails
    {
        public StatusDescription Integrity { get; set; }
        public StatusDescription SignerCertStatus { get; set; }
        public StatusDescription TSACertStatus { get; set; }
    }
    public class CMS_VERIRY_RV
    {
        public StatusDescription ValidationStatus { get; set; }
        /// <summary>
        /// CheckingTime is a string, like the other time members in these types.
        /// </summary>
        public string CheckingTime { get; set; }
        public SignatureInfo SigInfo { get; set; }
        public SignatureStatusDetails ValidationDetails { get; set; }
    }

    public class EncryptParameter
    {
        public string InputData { get; set; }
        /// <summary>
        /// Recipients is a single string. MetaData is also a plain string here, unlike the KeyValue
        /// lists on the file parameters.
        /// </summary>
        public string Recipients { get; set; }
        public string MetaData { get; set; }
        public string SessionInfo { get; set; }
    }
    public class EncryptResult
    {
        public int Status;
        public string Message;
        public string MetaData;
        public string Content;
    }
}
