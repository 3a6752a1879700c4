namespace BelnoRel.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BelnoRel.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static byte[] _3077617_localhost_certificate {
            get {
                object obj = ResourceManager.GetObject("_3077617_localhost_certificate", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap about {
            get {
                object obj = ResourceManager.GetObject("about", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap alert2 {
            get {
                object obj = ResourceManager.GetObject("alert2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap banner {
            get {
                object obj = ResourceManager.GetObject("banner", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] BCA_BIN {
            get {
                object obj = ResourceManager.GetObject("BCA_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] OBRAVIO_CP_G2 {
            get {
                object obj = ResourceManager.GetObject("OBRAVIO_CP_G2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] OBRAVIO_DCS_G2 {
            get {
                object obj = ResourceManager.GetObject("OBRAVIO_DCS_G2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] OBRAVIO_ROOT_G2 {
            get {
                object obj = ResourceManager.GetObject("OBRAVIO_ROOT_G2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] OBRAVIO_SS_G2 {
            get {
                object obj = ResourceManager.GetObject("OBRAVIO_SS_G2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] BKAVCA_BIN {
            get {
                object obj = ResourceManager.GetObject("BKAVCA_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] BNG_BIN {
            get {
                object obj = ResourceManager.GetObject("BNG_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] BTC_BIN {
            get {
                object obj = ResourceManager.GetObject("BTC_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] CA2_BIN {
            get {
                object obj = ResourceManager.GetObject("CA2_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] CP_BIN {
            get {
                object obj = ResourceManager.GetObject("CP_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] DCS_BIN {
            get {
                object obj = ResourceManager.GetObject("DCS_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string defaultProfiles {
            get {
                return ResourceManager.GetString("defaultProfiles", resourceCulture);
            }
        }
        
        internal static byte[] EFYCA_BIN {
            get {
                object obj = ResourceManager.GetObject("EFYCA_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] FPTCA_BIN {
            get {
                object obj = ResourceManager.GetObject("FPTCA_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ic_cancel_2 {
            get {
                object obj = ResourceManager.GetObject("ic_cancel_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ic_config {
            get {
                object obj = ResourceManager.GetObject("ic_config", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon ic_convert {
            get {
                object obj = ResourceManager.GetObject("ic_convert", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ic_finished {
            get {
                object obj = ResourceManager.GetObject("ic_finished", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ic_info {
            get {
                object obj = ResourceManager.GetObject("ic_info", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ic_temp {
            get {
                object obj = ResourceManager.GetObject("ic_temp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ic_undo {
            get {
                object obj = ResourceManager.GetObject("ic_undo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap loading2 {
            get {
                object obj = ResourceManager.GetObject("loading2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] MIC_BIN {
            get {
                object obj = ResourceManager.GetObject("MIC_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] MOBIFONE_CA {
            get {
                object obj = ResourceManager.GetObject("MOBIFONE_CA", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] MyriadPro {
            get {
                object obj = ResourceManager.GetObject("MyriadPro", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] NCA_ROOT_G2_BIN {
            get {
                object obj = ResourceManager.GetObject("NCA_ROOT_G2_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] new_localhost {
            get {
                object obj = ResourceManager.GetObject("new_localhost", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] NEWTELCA_BIN {
            get {
                object obj = ResourceManager.GetObject("NEWTELCA_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap ok16 {
            get {
                object obj = ResourceManager.GetObject("ok16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap quoc_huy_vietnam {
            get {
                object obj = ResourceManager.GetObject("quoc_huy_vietnam", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] SafeCA_BIN {
            get {
                object obj = ResourceManager.GetObject("SafeCA_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap sigbg {
            get {
                object obj = ResourceManager.GetObject("sigbg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] SMARTSIGN_BIN {
            get {
                object obj = ResourceManager.GetObject("SMARTSIGN_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] times {
            get {
                object obj = ResourceManager.GetObject("times", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] TRUSTCA_BIN {
            get {
                object obj = ResourceManager.GetObject("TRUSTCA_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap veltara {
            get {
                object obj = ResourceManager.GetObject("veltara", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] VELTARA_ROOTCA_BIN {
            get {
                object obj = ResourceManager.GetObject("VELTARA_ROOTCA_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] veltara_signservice_web {
            get {
                object obj = ResourceManager.GetObject("veltara_signservice_web", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] veltara_signservice_web_18_03_2020 {
            get {
                object obj = ResourceManager.GetObject("veltara_signservice_web_18_03_2020", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] VELTARALicenseKeyGenerator {
            get {
                object obj = ResourceManager.GetObject("VELTARALicenseKeyGenerator", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] VIETTELCA_BIN {
            get {
                object obj = ResourceManager.GetObject("VIETTELCA_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] VNPTCA_BIN {
            get {
                object obj = ResourceManager.GetObject("VNPTCA_BIN", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
