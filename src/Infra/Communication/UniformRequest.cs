/*
 * Builds a string-to-string field map through chainable calls, each of which returns the same
 * instance.
 */
using System;
using System.Collections.Generic;

namespace Infra.Communication
{
    public class UniformRequest
    {
        private const string Separator = ",";
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        /// <summary>
        /// Exposes the live dictionary, so changes made through it alter the request directly.
        /// </summary>
        public Dictionary<string, string> Fields { get { return _fields; } }

        public UniformRequest WithField(string key, string value)
        {
            // Indexer assignment overwrites an existing key, so the last value set for a key wins.
            Fields[key] = value;
            return this;
        }

        public UniformRequest WithFieldIfNotNull(string key, string value)
        {
            // Empty strings are skipped as well as null.
            if (!String.IsNullOrEmpty(value))
                WithField(key, value);

            return this;
        }
        
        public UniformRequest WithSessionToken(string value)
        {
            return WithField(UniformRequestField.SessionToken, value);
        }
    }

    public class UniformRequestField
    {
        public const string SessionToken = "sessionToken";
    }
}
