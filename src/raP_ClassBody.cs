/*
 * Two value types, one holding a string-to-string dictionary and one holding an int.
 */
using System.Collections.Generic;

namespace ZENTAVIO
{
    public struct ClassData
    {
        private Dictionary<string, string> entries;
    }
    public struct raP_ClassBody
    {
        private int inheritedFrom;
    }
}
