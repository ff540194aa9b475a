/*
 * Stand-in for iOS's ObjCRuntime, which can't run here: only the [Weak] field attribute that the
 * controls use. It marks the field and changes nothing.
 */
using System;
namespace ObjCRuntime
{
    [AttributeUsage(AttributeTargets.Field)]
    public class WeakAttribute : Attribute
    {
    }
}
