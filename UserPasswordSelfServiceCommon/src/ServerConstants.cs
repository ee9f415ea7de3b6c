/*
 * File, folder and XML names of the web settings that WebCommonSettings keeps beside the
 * assembly.
 */
namespace UserPasswordSelfServiceCommon
{
    public static class ServerConstants
    {
        public const string IMAGES_FOLDER = "Images";
        public const string WEB_SETTINGS_XML = "WebSettings.xml";
        public const string WEB_CONFIG_ELT = "WebSettings";
        public const string WEB_CONFIG_TYPE_ATTRIBUTE = "Type";
        public const string WEB_CONFIG_TITLE_ATTRIBTUE = "Title";
        public const string WEB_IMAGE_PATH_ATTRIBUTE = "ImagePath";
        public const string CERTIFICATE_SERVERID = "ServerId";
        public const string CERTIFICATE_ALIAS = "Alias";
    }
}
