/*
 * Defines three empty marker attributes for classes; each may appear at most once on a class and
 * is not inherited by derived classes.
 */
using System;

namespace ElveZa
{
    [AttributeUsage(AttributeTargets.Class,Inherited=false, AllowMultiple=false)]
    public sealed class SystemControlPump:Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class,Inherited=false, AllowMultiple=false)]
    public sealed class SystemControlAutoSampler:Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class SystemControlColumnManager : Attribute
    {
    }

}
