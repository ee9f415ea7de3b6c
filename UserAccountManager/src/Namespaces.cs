/*
 * Namespaces of this web application that pages import (using directives) but take nothing from:
 * each holds one empty internal class so that the namespace exists and the import compiles.
 */
namespace UserAccountManager.Authentication { internal static class NamespaceHolder { } }
namespace UserAccountManager.MasterPages { internal static class NamespaceHolder { } }
namespace UserAccountManager.EndUser { internal static class NamespaceHolder { } }
namespace UserAccountManager.Reports { internal static class NamespaceHolder { } }
namespace UserAccountManager.App_Code { internal static class NamespaceHolder { } }
namespace UserAccountManager.App_GlobalResources { internal static class NamespaceHolder { } }
namespace UserAccountManager.Enums { internal static class NamespaceHolder { } }
namespace UserAccountManager.Utilities { internal static class NamespaceHolder { } }
namespace UserAccountManager.Res.LanguageResource { internal static class NamespaceHolder { } }
