using System;
using System.Collections.Generic;

namespace RaceCentral.Azure
{
    public static class AzureHelper
    {
        /// <summary>
        /// "?key=value" with the value URL-escaped.
        /// </summary>
        public static string QueryBuilder(string key, string value)
        {
            return QueryBuilder(new Dictionary<string, string>() { { key, value } });
        }

        /// <summary>
        /// "?k1=v1&amp;k2=v2" in the dictionary's order; an empty dictionary gives "".
        /// </summary>
        public static string QueryBuilder<TK, TV>(Dictionary<TK, TV> values)
        {
            string query = string.Empty;
            foreach (KeyValuePair<TK, TV> pair in values)
            {
                query += (query.Length == 0 ? "?" : "&") + pair.Key + "=" + Uri.EscapeDataString(Convert.ToString(pair.Value, global::System.Globalization.CultureInfo.InvariantCulture));
            }
            return query;
        }

        /// <summary>
        /// Share of yes votes, 0 to 1; 0 while nobody has voted.
        /// </summary>
        public static float CalculateScore(int yes, int no)
        {
            if (yes + no == 0)
                return 0f;
            return (float)yes / (yes + no);
        }
    }
}
