/*
 * Holds the signing and verification settings of the desktop app, split across two stores:
 * signature profiles kept as a JSON list in a file under the user's roaming application-data
 * folder, and scalar options kept as registry values under several subkeys. The constructor loads
 * or creates the profile file once, and SaveProfiles writes the in-memory list back, so edits to
 * PdfSignerProfiles persist only after that call. Instance properties read registry values through
 * the static GetConfigByKey and convert them, falling back to fixed defaults when a value is
 * absent or malformed. The static helpers at the end convert bitmaps to and from Base64 text and
 * to iText image data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json;
using VELTARA.PdfViewer;
using ObsaNor.Crypto;
using iText.Kernel.Geom;
using iText.IO.Image;
using PdfSigning;

using Rectangle = iText.Kernel.Geom.Rectangle;
using Point = iText.Kernel.Geom.Point;
using System.Web;

namespace VELTARA.Config
{
    /// <summary>
    /// Each instance holds its own copy of the profile list loaded at construction; registry-backed
    /// properties are not cached and hit the registry on every get.
    /// </summary>
    public class CryptoConfig
    {
        // Main registry
        private const string MAIN_REGISTRY_ROOT = "SOFTWARE\\VELTARA";
        /// <summary>
        /// Subkey for the proxy settings: on/off, auto-detect, authentication, local bypass,
        /// address, port and credentials.
        /// </summary>
        private const string CONNECTION_REGISTRY_ROOT = "SOFTWARE\\VELTARA\\Connection";
        /// <summary>
        /// Subkey shared by the timestamp (UseTsa, TsaAddress), CAdES and PSS switches.
        /// </summary>
        private const string SIGN_REGISTRY_ROOT = "SOFTWARE\\VELTARA\\vSign";
        private const string SIGN_REGISTRY_ROOT_OLD = "SOFTWARE\\VELTARA\\Sign";
        /// <summary>
        /// Subkey for certificate checking: the online and OCSP flags, the revocation mode and the
        /// extra CRL list.
        /// </summary>
        private const string VERIFY_REGISTRY_ROOT = "SOFTWARE\\VELTARA\\CertChecker";
        private const string VERIFY_PDF_REGISTRY_ROOT = "SOFTWARE\\VELTARA\\Pdf";
        private const string CERT_REGISTRY_ROOT = "SOFTWARE\\VELTARA\\Certificates";
        /// <summary>
        /// Only the CACertInstalled key maps here; the registry value it reads is named
        /// "CertInstalled".
        /// </summary>
        private const string APP_SERVICE_ROOT = "SOFTWARE\\VELTARA\\AppService";
        /// <summary>
        /// Holds the default profile id and the sign options.
        /// </summary>
        private const string STANDARD_ROOT = "SOFTWARE\\VELTARA\\Standard";

        /// <summary>
        /// 24-hour, year-first pattern, e.g. 2 pm on the fifth of March 2023 formats as "2023-03-05
        /// 14:00:00".
        /// </summary>
        public static readonly string DATE_TIME_FORMAT = @"yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// The verbatim literal ends in a backslash, so the combined path is a folder path with a
        /// trailing separator.
        /// </summary>
        public static readonly string WORKING_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"VELTARA\");
        /// <summary>
        /// The whole profile list is stored here as one JSON array; an empty list is written as
        /// "[]".
        /// </summary>
        public static readonly string SIGNATURE_PROFILE_PATH = Path.Combine(WORKING_PATH, @"signature_profile.json");

        /// <summary>
        /// Stays null if reading or deserializing the file throws, or if the file holds the JSON
        /// literal null; SaveProfiles then writes nothing.
        /// </summary>
        private List<SignatureProfile> _signProfiles;
        /// <summary>
        /// Exposes the live list itself, so callers add, remove or edit profiles in place and then
        /// call SaveProfiles.
        /// </summary>
        public List<SignatureProfile> PdfSignerProfiles
        {
            get { return _signProfiles; }
        }

        /// <summary>
        /// Exceptions are logged and swallowed, so construction never fails because of the profile
        /// file.
        /// </summary>
        public CryptoConfig()
        {
            try
            {
                // On first run the empty list is assigned before the write, so even if the write
                // throws (for example when the VELTARA folder does not exist) the instance still
                // has a usable empty list.
                if (!File.Exists(SIGNATURE_PROFILE_PATH))
                {
                    _signProfiles = new List<SignatureProfile>();
                    File.WriteAllText(SIGNATURE_PROFILE_PATH, JsonConvert.SerializeObject(_signProfiles));
                }
                else
                {
                    // A file that exists but is corrupt makes this throw; the catch then leaves
                    // _signProfiles null.
                    _signProfiles = JsonConvert.DeserializeObject<List<SignatureProfile>>(File.ReadAllText(SIGNATURE_PROFILE_PATH));
                }
            }
            catch (Exception ex)
            {
                SignHelper.LogError(ex, true);
            }
        }

        /// <summary>
        /// Returns -1 when no default profile is set or the stored value cannot be used.
        /// </summary>
        public int DefaultProfileId
        {
            get
            {
                try
                {
                    // The unboxing cast needs a boxed int: a null value throws
                    // NullReferenceException and a string such as "3" throws InvalidCastException,
                    // and both fall to the -1 below.
                    return (int)CryptoConfig.GetConfigByKey(ConfigKey.DefaultProfileId);
                }
                catch (Exception)
                {
                    return -1;
                }
            }
            // Writes the int as given; the getter returns it only if XRegistry.Read hands it back
            // as a boxed int.
            set
            {
                CryptoConfig.SetConfigByKey(ConfigKey.DefaultProfileId, value);
            }
        }

        /// <summary>
        /// Reads the value as text: null casts to null and bool.TryParse(null) fails, giving false.
        /// Text is matched case-insensitively, so "True" and "true" both enable it, while "1" or
        /// "yes" do not.
        /// </summary>
        public bool UsedTsa
        {
            get
            {
                object ret = CryptoConfig.GetConfigByKey(ConfigKey.UseTsa);
                bool enabled = false;
                // A stored value that is not a string, such as a boxed DWORD, makes the cast throw
                // InvalidCastException, which this getter does not catch.
                if (bool.TryParse((string)ret, out enabled)) return enabled;
                return false;
            }
        }

        /// <summary>
        /// Same parsing as UsedTsa: only the text "true" in any letter case enables CAdES, and a
        /// missing or unparsable value gives false.
        /// </summary>
        public bool UsedCAdES
        {
            get
            {
                object ret = CryptoConfig.GetConfigByKey(ConfigKey.UseCades);
                bool enabled = false;
                if (bool.TryParse((string)ret, out enabled)) return enabled;
                return false;
            }
        }

        /// <summary>
        /// Same parsing as UsedTsa applied to the IsPSS value in the vSign subkey.
        /// </summary>
        public bool IsPSS
        {
            get
            {
                object ret = CryptoConfig.GetConfigByKey(ConfigKey.IsPSS);
                bool enabled = false;
                if (bool.TryParse((string)ret, out enabled)) return enabled;
                return false;
            }
        }

        /// <summary>
        /// Ignores the registry value of the same name and returns true every time.
        /// </summary>
        public bool AllowedOnlineCheckingCert
        {
            get { return true; }
        }

        /// <summary>
        /// The default here is the reverse of the other flags: a missing or unparsable value yields
        /// true, and only text that parses as false turns OCSP off.
        /// </summary>
        public bool AllowedOCSPForCheckingSigningCert
        {
            get
            {
                object ret = CryptoConfig.GetConfigByKey(ConfigKey.AllowedOCSPForCheckingSigningCert);
                bool enabled = false;
                if (bool.TryParse((string)ret, out enabled)) return enabled;
                return true;
            }
        }

        /// <summary>
        /// Splits a '|'-separated list and drops empty entries, so "a||b|" gives ["a", "b"] and ""
        /// gives an empty array.
        /// </summary>
        public string[] AdditionalCrls
        {
            get
            {
                try
                {
                    // A missing value makes the cast yield null and Split throw
                    // NullReferenceException; a non-string value makes the cast throw. Both reach
                    // the catch, so callers get null rather than an empty array.
                    return ((string)CryptoConfig.GetConfigByKey(ConfigKey.AdditionalCrls)).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Returns null when the value is missing; a non-string value throws InvalidCastException
        /// from the cast.
        /// </summary>
        public string TsaAddress
        {
            get
            {
                return (string)CryptoConfig.GetConfigByKey(ConfigKey.TsaAddress);
            }
        }

        /// <summary>
        /// Overwrites the whole file with the current list, so profiles removed from the list
        /// disappear from disk. Failures are logged, not thrown, so callers cannot tell whether the
        /// save succeeded.
        /// </summary>
        public void SaveProfiles()
        {
            try
            {
                if (_signProfiles != null)
                {
                    File.WriteAllText(SIGNATURE_PROFILE_PATH, JsonConvert.SerializeObject(_signProfiles));
                }
            }
            catch (Exception ex)
            {
                SignHelper.LogError(ex, true);
            }
        }

        /// <summary>
        /// Maps each ConfigKey to a fixed subkey and value name, then reads it. Value names do not
        /// always match the enum names, e.g. PxAddress reads "ProxyAddress" and DefaultProfileId
        /// reads "DefaultProfile". Exceptions from XRegistry propagate to the caller; the instance
        /// properties catch some of them, others they pass on.
        /// </summary>
        public static object GetConfigByKey(ConfigKey key)
        {
            XRegistry root = null;
            object ret = null;
            try
            {
                // Each case opens its own XRegistry; adding a key means adding a case here, in the
                // baseKey overload and in SetConfigByKey with the same subkey and value name, or
                // reads and writes will miss each other.
                switch (key)
                {
                    case ConfigKey.UseProxy:
                        root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("UseProxy");
                        break;
                    case ConfigKey.AutoDetectProxy:
                        root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("AutoDetectProxy");
                        break;
                    case ConfigKey.UsePxAuth:
                        root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("UsePxAuth");
                        break;
                    case ConfigKey.BypassPxForLocal:
                        root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("BypassProxyForLocal");
                        break;
                    case ConfigKey.PxAddress:
                        root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("ProxyAddress");
                        break;
                    case ConfigKey.PxPort:
                        root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("ProxyPort");
                        break;
                    case ConfigKey.PxUsername:
                        root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("ProxyUsername");
                        break;
                    case ConfigKey.PxPassword:
                        root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("ProxyPassword");
                        break;
                    case ConfigKey.UseTsa:
                        root = new XRegistry(SIGN_REGISTRY_ROOT);
                        ret = root.Read("UseTsa");
                        break;
                    case ConfigKey.TsaAddress:
                        root = new XRegistry(SIGN_REGISTRY_ROOT);
                        ret = root.Read("TsaAddress");
                        break;
                    case ConfigKey.AllowedOnlineCheckingCert:
                        root = new XRegistry(VERIFY_REGISTRY_ROOT);
                        ret = root.Read("AllowedOnlineCheckingCert");
                        break;
                    case ConfigKey.AllowedOCSPForCheckingSigningCert:
                        root = new XRegistry(VERIFY_REGISTRY_ROOT);
                        ret = root.Read("AllowedOCSPForCheckingSigningCert");
                        break;
                    case ConfigKey.RevocationMode:
                        root = new XRegistry(VERIFY_REGISTRY_ROOT);
                        ret = root.Read("RevocationMode");
                        break;
                    case ConfigKey.AdditionalCrls:
                        root = new XRegistry(VERIFY_REGISTRY_ROOT);
                        ret = root.Read("AdditionalCrls");
                        break;
                    case ConfigKey.EndpointAddress:
                        root = new XRegistry(CERT_REGISTRY_ROOT);
                        ret = root.Read("EndpointAddress");
                        break;
                    case ConfigKey.CACertInstalled:
                        root = new XRegistry(APP_SERVICE_ROOT);
                        ret = root.Read("CertInstalled");
                        break;
                    case ConfigKey.DefaultProfileId:
                        root = new XRegistry(STANDARD_ROOT);
                        ret = root.Read("DefaultProfile");
                        break;
                    case ConfigKey.SignOptions:
                        root = new XRegistry(STANDARD_ROOT);
                        ret = root.Read("SignOptions");
                        break;
                    case ConfigKey.UseCades:
                        root = new XRegistry(SIGN_REGISTRY_ROOT);
                        ret = root.Read("UseCades");
                        break;
                    case ConfigKey.IsPSS:
                        root = new XRegistry(SIGN_REGISTRY_ROOT);
                        ret = root.Read("IsPSS");
                        break;
                    // An unmapped key opens nothing and returns null, which the callers treat the
                    // same as a missing value.
                    default:
                        break;
                }
            }
            finally
            {
                // Runs even when Read throws, so the opened key is released on every path; root
                // stays null for the default case.
                root?.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Same key-to-value table as the overload above, but opened beneath the supplied base key,
        /// so callers can choose the hive instead of the one XRegistry picks by itself.
        /// </summary>
        public static object GetConfigByKey(RegistryKey baseKey, ConfigKey key)
        {
            XRegistry root = null;
            object ret = null;
            try
            {
                switch (key)
                {
                    case ConfigKey.UseProxy:
                        root = new XRegistry(baseKey, CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("UseProxy");
                        break;
                    case ConfigKey.AutoDetectProxy:
                        root = new XRegistry(baseKey, CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("AutoDetectProxy");
                        break;
                    case ConfigKey.UsePxAuth:
                        root = new XRegistry(baseKey, CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("UsePxAuth");
                        break;
                    case ConfigKey.BypassPxForLocal:
                        root = new XRegistry(baseKey, CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("BypassProxyForLocal");
                        break;
                    case ConfigKey.PxAddress:
                        root = new XRegistry(baseKey, CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("ProxyAddress");
                        break;
                    case ConfigKey.PxPort:
                        root = new XRegistry(baseKey, CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("ProxyPort");
                        break;
                    case ConfigKey.PxUsername:
                        root = new XRegistry(baseKey, CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("ProxyUsername");
                        break;
                    case ConfigKey.PxPassword:
                        root = new XRegistry(baseKey, CONNECTION_REGISTRY_ROOT);
                        ret = root.Read("ProxyPassword");
                        break;
                    case ConfigKey.UseTsa:
                        root = new XRegistry(baseKey, SIGN_REGISTRY_ROOT);
                        ret = root.Read("UseTsa");
                        break;
                    case ConfigKey.TsaAddress:
                        root = new XRegistry(baseKey, SIGN_REGISTRY_ROOT);
                        ret = root.Read("TsaAddress");
                        break;
                    case ConfigKey.AllowedOnlineCheckingCert:
                        root = new XRegistry(baseKey, VERIFY_REGISTRY_ROOT);
                        ret = root.Read("AllowedOnlineCheckingCert");
                        break;
                    case ConfigKey.AllowedOCSPForCheckingSigningCert:
                        root = new XRegistry(baseKey, VERIFY_REGISTRY_ROOT);
                        ret = root.Read("AllowedOCSPForCheckingSigningCert");
                        break;
                    case ConfigKey.RevocationMode:
                        root = new XRegistry(baseKey, VERIFY_REGISTRY_ROOT);
                        ret = root.Read("RevocationMode");
                        break;
                    case ConfigKey.AdditionalCrls:
                        root = new XRegistry(baseKey, VERIFY_REGISTRY_ROOT);
                        ret = root.Read("AdditionalCrls");
                        break;
                    case ConfigKey.EndpointAddress:
                        root = new XRegistry(baseKey, CERT_REGISTRY_ROOT);
                        ret = root.Read("EndpointAddress");
                        break;
                    case ConfigKey.CACertInstalled:
                        root = new XRegistry(baseKey, APP_SERVICE_ROOT);
                        ret = root.Read("CertInstalled");
                        break;
                    case ConfigKey.DefaultProfileId:
                        root = new XRegistry(baseKey, STANDARD_ROOT);
                        ret = root.Read("DefaultProfile");
                        break;
                    case ConfigKey.SignOptions:
                        root = new XRegistry(baseKey, STANDARD_ROOT);
                        ret = root.Read("SignOptions");
                        break;
                    case ConfigKey.UseCades:
                        root = new XRegistry(baseKey, SIGN_REGISTRY_ROOT);
                        ret = root.Read("UseCades");
                        break;
                    case ConfigKey.IsPSS:
                        root = new XRegistry(baseKey, SIGN_REGISTRY_ROOT);
                        ret = root.Read("IsPSS");
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                root?.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Write-side counterpart of GetConfigByKey, using the same subkey and value-name pairs.
        /// The object is passed to XRegistry unchanged, so the stored form depends on its runtime
        /// type; the boolean getters only parse values that come back as strings.
        /// </summary>
        public static void SetConfigByKey(ConfigKey key, object value)
        {
            XRegistry root = null;
            try
            {
                switch (key)
                {
                    case ConfigKey.UseProxy:
                        {
                            root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                            root.Write("UseProxy", value);
                            break;
                        }
                    case ConfigKey.AutoDetectProxy:
                        {
                            root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                            root.Write("AutoDetectProxy", value);
                            break;
                        }
                    case ConfigKey.UsePxAuth:
                        {
                            root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                            root.Write("UsePxAuth", value);
                            break;
                        }
                    case ConfigKey.BypassPxForLocal:
                        {
                            root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                            root.Write("BypassProxyForLocal", value);
                            break;
                        }
                    case ConfigKey.PxAddress:
                        {
                            root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                            root.Write("ProxyAddress", value);
                            break;
                        }
                    case ConfigKey.PxPort:
                        {
                            root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                            root.Write("ProxyPort", value);
                            break;
                        }
                    case ConfigKey.PxUsername:
                        {
                            root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                            root.Write("ProxyUsername", value);
                            break;
                        }
                    case ConfigKey.PxPassword:
                        {
                            root = new XRegistry(CONNECTION_REGISTRY_ROOT);
                            root.Write("ProxyPassword", value);
                            break;
                        }
                    case ConfigKey.UseTsa:
                        {
                            root = new XRegistry(SIGN_REGISTRY_ROOT);
                            root.Write("UseTsa", value);
                            break;
                        }
                    case ConfigKey.TsaAddress:
                        {
                            root = new XRegistry(SIGN_REGISTRY_ROOT);
                            root.Write("TsaAddress", value);
                            break;
                        }
                    case ConfigKey.AllowedOnlineCheckingCert:
                        {
                            root = new XRegistry(VERIFY_REGISTRY_ROOT);
                            root.Write("AllowedOnlineCheckingCert", value);
                            break;
                        }
                    case ConfigKey.AllowedOCSPForCheckingSigningCert:
                        {
                            root = new XRegistry(VERIFY_REGISTRY_ROOT);
                            root.Write("AllowedOCSPForCheckingSigningCert", value);
                            break;
                        }
                    case ConfigKey.RevocationMode:
                        {
                            root = new XRegistry(VERIFY_REGISTRY_ROOT);
                            root.Write("RevocationMode", value);
                            break;
                        }
                    case ConfigKey.AdditionalCrls:
                        {
                            root = new XRegistry(VERIFY_REGISTRY_ROOT);
                            root.Write("AdditionalCrls", value);
                            break;
                        }
                    case ConfigKey.EndpointAddress:
                        {
                            root = new XRegistry(CERT_REGISTRY_ROOT);
                            root.Write("EndpointAddress", value);
                            break;
                        }
                    case ConfigKey.CACertInstalled:
                        {
                            root = new XRegistry(APP_SERVICE_ROOT);
                            root.Write("CertInstalled", value);
                            break;
                        }
                    case ConfigKey.DefaultProfileId:
                        {
                            root = new XRegistry(STANDARD_ROOT);
                            root.Write("DefaultProfile", value);
                            break;
                        }
                    case ConfigKey.SignOptions:
                        {
                            root = new XRegistry(STANDARD_ROOT);
                            root.Write("SignOptions", value);
                            break;
                        }
                    case ConfigKey.UseCades:
                        {
                            root = new XRegistry(SIGN_REGISTRY_ROOT);
                            root.Write("UseCades", value);
                            break;
                        }
                    case ConfigKey.IsPSS:
                        {
                            root = new XRegistry(SIGN_REGISTRY_ROOT);
                            root.Write("IsPSS", value);
                            break;
                        }
                    // An unmapped key writes nothing and raises no error.
                    default:
                        break;
                }
            }
            finally
            {
                // Disposes the key even if Write throws; the exception itself still reaches the
                // caller.
                root?.Dispose();
            }
        }

        /// <summary>
        /// Re-encodes the bitmap in its source format, so a bitmap loaded from a JPEG is saved as
        /// JPEG.
        /// </summary>
        public static string BitmapToBase64(Bitmap img)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Bitmaps created in memory report MemoryBmp, which GDI+ has no encoder for, so
                // those are saved as PNG instead.
                img.Save(ms, img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.MemoryBmp.Guid ? System.Drawing.Imaging.ImageFormat.Png : img.RawFormat);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Null or empty input returns a bundled resource bitmap instead of failing; any decoding
        /// error is rethrown as a plain Exception with the original as its inner exception.
        /// </summary>
        public static Bitmap Base64ToBitmap(string imgBase64)
        {
            try
            {
                if (string.IsNullOrEmpty(imgBase64)) return Resources2.quoc_huy_vietnam;
                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(imgBase64)))
                using (Image image = Image.FromStream(ms))
                {
                    // Copies into a new Bitmap because an Image from FromStream needs its stream
                    // to stay open, and both the stream and the image are disposed when this block
                    // exits.
                    return new Bitmap(image);
                }
            }
            catch (Exception ex)
            {
                // This wraps a FormatException from invalid Base64 and an ArgumentException from
                // bytes that are not an image alike.
                throw new Exception("Không thể tạo một hình ảnh mới với chuỗi mã hóa này", ex);
            }
        }

        /// <summary>
        /// Always encodes as PNG whatever the source format, so iText receives lossless data and
        /// any transparency in the bitmap is kept.
        /// </summary>
        public static ImageData BitmapToImage(Bitmap img)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ImageDataFactory.Create(ms.ToArray());
            }
        }
    }
}
