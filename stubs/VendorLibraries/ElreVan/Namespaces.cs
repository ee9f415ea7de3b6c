/*
 * Vendor and project namespaces that web pages import (using directives) but take nothing from:
 * each holds one empty internal class so that the namespace exists and the import compiles.
 */
namespace ElreVan.ObjectEvents { internal static class NamespaceHolder { } }
namespace ElreVan.Security.DataExchange { internal static class NamespaceHolder { } }
namespace ElreVan.Security.Application.Authentication { internal static class NamespaceHolder { } }
namespace ElreVan.Password.Provider.Implementation { internal static class NamespaceHolder { } }
namespace ElreVan.ElreVanSystem.Low { internal static class NamespaceHolder { } }
namespace ElreVan.ElreVanSystem.Diagnostics { internal static class NamespaceHolder { } }
namespace ElreVan.ElreVanSystem.DataModel { internal static class NamespaceHolder { } }
namespace ElreVanService { internal static class NamespaceHolder { } }
namespace ElreVanExceptions { internal static class NamespaceHolder { } }
namespace ElreVanAuto.Common { internal static class NamespaceHolder { } }
namespace ConfigMgmt { internal static class NamespaceHolder { } }
namespace CustomAuthenticationProvider { internal static class NamespaceHolder { } }
namespace UserPasswordSelfServiceCommon.Properties { internal static class NamespaceHolder { } }
