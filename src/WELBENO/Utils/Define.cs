/*
 * Holds the product version, brand name and data-file extension, plus the tag names for key=value
 * fields; STRING_RESULT_TAG matches the 'result' key that CallAspx checks.
 */
namespace WELBENO.Utils
{
    /// <summary>
    /// These are const values, so they are copied into referencing assemblies at compile time, and
    /// those assemblies must be rebuilt after a change.
    /// </summary>
    public class Define
    {
        public const string STRING_CUR_VERSION = "03"; // 버전 변경 

        public const string STRING_PRODUCT_BRAND = ("PELROLIN"); // 제품 이름 변경 
        public const string STRING_PRODUCT = ("PELROLIN"); // 제품 이름변경 

        /// <summary>
        /// The same extension with and without its leading dot; change both together.
        /// </summary>
        public const string STRING_DB_EXT = (".DAT");
        public const string STRING_DB_EXT_NAME = ("DAT");

        public const int UINT_ADV_SHOW_TIMER = 300000;


        public const string STRING_PRODUCTNAME_TAG = "strProduct"; // 제품 이름 태그 변경 
        public const string STRING_CURVER_TAG = "strVersion";
        public const string STRING_PLATFORM_TAG = "strPlatform"; // verX32 or verX64
        public const string STRING_GROUP_ID_TAG = "strGroupID";
        public const string STRING_ID_TAG = "strID";
        public const string STRING_PASS_TAG = "strPass";
        public const string STRING_FUNCTION_TAG = "function";
        public const string STRING_USERNAME_TAG = "strUserName";
        public const string STRING_DEPART_TAG = "strDepartment";
        public const string STRING_TEL_TAG = "strTel";
        public const string STRING_MAIL_TAG = "strMail";
        public const string STRING_RESULT_TAG = "result";
        public const string STRING_MSG_TAG = "msg";
        public const string STRING_LOCKINFO_TAG = "SlInfo";
        public const string STRING_TYPE_TAG = "strType"; //InstallType; //Trial Or Real
        public const string STRING_MAC_TAG = "strMac";
        public const string STRING_NEW_PW_TAG = "strNewPass";
        public const string STRING_PWCHANGE_TAG = "ChangePWInternetLock";
        public const string STRING_HP_TAG = "strHp";
    }
}
