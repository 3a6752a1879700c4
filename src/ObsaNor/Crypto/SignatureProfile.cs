/*
 * Holds the settings for one signature profile as plain get/set properties over private fields,
 * with integer constants for the profile types. No setter checks or converts its value, and no
 * property is computed from another, so any range rules must be kept by the code that fills the
 * object in. The instance's text form is its name.
 */
namespace ObsaNor.Crypto
{
    public class SignatureProfile
    {
        /// <summary>
        /// The profile type values run from -1 to 4, with -1 meaning no type; ProfileType stores a
        /// plain int, so nothing limits it to these values.
        /// </summary>
        public const int PROFILE_TYPE_NONE = -1;
        public const int PROFILE_TYPE_SO_CV_DEN = 0;
        public const int PROFILE_TYPE_SO_CV_DI = 1;
        public const int PROFILE_TYPE_NGAY_CV_DI = 2;
        public const int PROFILE_TYPE_CA_NHAN = 3;
        public const int PROFILE_TYPE_TO_CHUC = 4;
        private string name;
        private int mode;
        private bool show_label;
        private bool show_date;
        private bool show_email;
        private bool show_org;
        /// <summary>
        /// Starts at 0 like every int field here, which equals PROFILE_TYPE_SO_CV_DEN rather than
        /// PROFILE_TYPE_NONE, so a profile left unset reads as that type.
        /// </summary>
        private int profile_type;
        private string image;
        private int page;
        private int signature_width;
        private int signature_height;
        private int default_position;
        private int font_size;
        private string signer_name;
        private string additional_info;
        /// <summary>
        /// Leaves every field at its default: strings null, bools false, ints 0, so Page,
        /// SignatureWidth, SignatureHeight and FontSize are all 0 until set.
        /// </summary>
        public SignatureProfile()
        {

        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public int Mode
        {
            get
            {
                return mode;
            }

            set
            {
                mode = value;
            }
        }

        public bool ShowLabel
        {
            get
            {
                return show_label;
            }

            set
            {
                show_label = value;
            }
        }

        public bool ShowDate
        {
            get
            {
                return show_date;
            }

            set
            {
                show_date = value;
            }
        }

        public bool ShowEmail
        {
            get
            {
                return show_email;
            }

            set
            {
                show_email = value;
            }
        }

        public bool ShowOrg
        {
            get
            {
                return show_org;
            }

            set
            {
                show_org = value;
            }
        }

        public int ProfileType
        {
            get
            {
                return profile_type;
            }

            set
            {
                profile_type = value;
            }
        }

        /// <summary>
        /// Kept as a string rather than loaded image data; it stays null until assigned.
        /// </summary>
        public string Image
        {
            get
            {
                return image;
            }

            set
            {
                image = value;
            }
        }

        /// <summary>
        /// Accepts any int, including zero or negatives; no page bound is checked here.
        /// </summary>
        public int Page
        {
            get
            {
                return page;
            }

            set
            {
                page = value;
            }
        }

        /// <summary>
        /// Width and height are independent; setting one never adjusts the other.
        /// </summary>
        public int SignatureWidth
        {
            get
            {
                return signature_width;
            }

            set
            {
                signature_width = value;
            }
        }

        public int SignatureHeight
        {
            get
            {
                return signature_height;
            }

            set
            {
                signature_height = value;
            }
        }

        public int DefaultPosition
        {
            get
            {
                return default_position;
            }

            set
            {
                default_position = value;
            }
        }

        public int FontSize
        {
            get
            {
                return font_size;
            }

            set
            {
                font_size = value;
            }
        }

        public string SignerName
        {
            get
            {
                return signer_name;
            }

            set
            {
                signer_name = value;
            }
        }

        public string AdditionalInfo
        {
            get
            {
                return additional_info;
            }

            set
            {
                additional_info = value;
            }
        }

        /// <summary>
        /// Returns Name as is, so a profile whose name was never set gives null as its text form.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
