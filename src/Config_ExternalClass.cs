/*
 * A config entry whose only data of its own is a class name.
 */
using System;

namespace ZENTAVIO
{
    public class Config_ExternalClass : ConfigEntry
    {
        public String className;
    }
}
