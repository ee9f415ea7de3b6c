/*
 * Column placeholders of the report settings. The PASSWORD_TO_EXPIRE_* names are the older ones
 * that ReportAttributes swaps for the PWD_* names when it reads them.
 */
namespace UserPasswordSelfServiceCommon
{
    public static class Reportplaceholders
    {
        public const string PWD_TO_EXPIRE = "PWD_TO_EXPIRE";
        public const string PWD_SELF_SERVICE_USER = "PWD_SELF_SERVICE_USER";
        public const string PWD_SELF_SERVICE_ADMIN = "PWD_SELF_SERVICE_ADMIN";
        public const string PASSWORD_TO_EXPIRE_SELFSERVICE_USER = "PASSWORD_TO_EXPIRE_SELFSERVICE_USER";
        public const string PASSWORD_TO_EXPIRE_SELFSERVICE_ADMIN = "PASSWORD_TO_EXPIRE_SELFSERVICE_ADMIN";
        public const string NON_DOMAIN_USERS = "NON_DOMAIN_USERS";
    }
}
