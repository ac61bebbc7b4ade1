// Stand-in for JetBrains.Annotations.UsedImplicitlyAttribute: a code-analysis marker.
using System;

namespace JetBrains.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
