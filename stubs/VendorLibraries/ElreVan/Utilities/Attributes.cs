/*
 * The vendor's marker attributes, written for this project from their callers. TraceStack marks a
 * method whose entry and exit are traced; as with the Tracer calls, tracing follows
 * Constants.isDebugEnabled at run time. Logger.CodeObfuscation is a directive to the obfuscator the
 * vendor builds with; nothing reads it here.
 */
using System;

namespace ElreVan.Utilities
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class TraceStackAttribute : Attribute
    {
    }
}

namespace ElreVan.Utilities.Logger
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class CodeObfuscationAttribute : Attribute
    {
    }
}
