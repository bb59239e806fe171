// Stands in for the obfuscator's a.DoNotRename attribute, which src puts on methods called by name.
using System;

namespace a
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class DoNotRename : Attribute
    {
    }
}
