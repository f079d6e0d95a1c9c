/*
 * Declares a data-free attribute that may be applied repeatedly to any target and is not
 * inherited.
 */
using System;
using System.Linq;

namespace Sunny.Lib.CustomeAttribute
{
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public class SunTestAttribute : Attribute
    {
        public SunTestAttribute()
        {

        }
    }
}
