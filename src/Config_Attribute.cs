/*
 * A config entry holding one attribute's name, its value text and its value types.
 */
using System;

namespace ZENTAVIO
{
    public class Config_Attribute : ConfigEntry
    {
        public String attName;
        public String attValue;
        public ConfigValueType[] valueType;
    }
}
