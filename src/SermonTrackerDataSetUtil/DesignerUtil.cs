/*
 * Both methods upper-case the full name of the assembly that defines int and report whether it
 * ends with a constant suffix, a different suffix for each, so at most one can return true.
 */
using System;
using System.Reflection;

namespace SermonTrackerDataSetUtil
{
    public class DesignerUtil
    {
        public static bool IsDesignTime()
        {
            Assembly a = typeof(int).Assembly;
            if (a != null && a.FullName.ToUpper().EndsWith("B77A5C561934E089")) return true;
            return false;
        }

        public static bool IsRunTime()
        {
            Assembly a = typeof(int).Assembly;
            if (a != null && a.FullName.ToUpper().EndsWith("969DB8053D3322AC")) return true;
            return false;
        }
    }
}
