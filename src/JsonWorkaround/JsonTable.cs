/*
 * Dictionary of JSON values keyed by name, with typed accessors that cast or convert the stored
 * object and a ToJson that encodes either one entry or the whole table through Json.Encode.
 */
using System;
using System.Collections.Generic;

namespace JsonWorkaround
{
    public class JsonTable : Dictionary<string, object>
    {
        public JsonTable GetSubtable(string identifier)
        {
            // A missing key throws KeyNotFoundException and a non-table value throws
            // InvalidCastException.
            return (JsonTable) this[identifier];
        }

        public string ToJson(string identifier)            //Sadly that is the only way to differ between values since
        {                                                   //an IF with a cast also casts a BOOL to a streing sometimes
            // Types are tested in this order; a value of none of these four types yields an empty
            // string.
            object value = this[identifier];
            
            if (value is JsonObject)                        
                return Json.Encode(value as JsonObject);
            if (value is string)
                return Json.Encode(value as string);
            if (value is bool)
                return Json.Encode((bool) value);
            if (value is int)
                return Json.Encode((int) value);
            
            return string.Empty;
        }

        public string ToJson()
        {
            return Json.Encode(new JsonObject(this));
        }

        public int ToInt()
        {
            return Convert.ToInt32(this);
        }

        public int ToInt(string identifier)
        {
            // Convert accepts numeric and numeric-string values, so a stored "42" gives 42.
            return Convert.ToInt32(this[identifier]);
        }

        public double ToDouble(string identifier)
        {
            return Convert.ToDouble(this[identifier]);
        }

        public double ToDouble()
        {
            return Convert.ToDouble(this);
        }

        public bool ToBoolean(string identifier)
        {
            return Convert.ToBoolean(this[identifier]);
        }

        public bool ToBoolean()
        {
            return Convert.ToBoolean(this);
        }

        public string ToString(string identifier)
        {
            // A null value gives an empty string from Convert.ToString.
            return Convert.ToString(this[identifier]);
        }

        public JsonArray ToArray(string identifier)
        {
            return (JsonArray) this[identifier];
        }

        public bool IsArray(string identifier)
        {
            // A missing key throws rather than returning false; the same holds for IsTable.
            return this[identifier] is JsonArray;
        }

        public bool IsTable(string identifier)
        {
            return this[identifier] is JsonTable;
        }
    }
}
