using System;

namespace Assets.Scripts.Engine
{
    public static class EngineUtils
    {
        /// <summary>
        /// Parses an enum member name (or number); on failure result keeps its value.
        /// </summary>
        public static bool ParseEnum<T>(string value, ref T result)
        {
            object parsed = null;
            if (!ParseEnum(value, ref parsed, typeof(T)))
            {
                return false;
            }
            result = (T)parsed;
            return true;
        }

        /// <summary>
        /// As the ref form, but on failure result is the enum's default (its 0 member).
        /// </summary>
        public static bool ParseEnum<T>(string value, out T result, bool ignoreCase = false)
        {
            object parsed = null;
            bool success = ParseEnum(value, ref parsed, typeof(T), ignoreCase);
            result = success ? (T)parsed : default(T);
            return success;
        }

        public static bool ParseEnum(string value, ref object result, Type enumType, bool ignoreCase = false)
        {
            object parsed;
            if (value == null || !Enum.TryParse(enumType, value.Trim(), ignoreCase, out parsed))
            {
                return false;
            }
            result = parsed;
            return true;
        }
    }
}
