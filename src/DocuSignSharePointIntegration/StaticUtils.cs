/*
 * Holds static helpers for logging, symmetric encryption and parsing request text. Logging passes
 * messages to DocuSignLoggingService based on a case-insensitive type. Encrypt and Decrypt each
 * build a fresh Crypto over RijndaelManaged with the embedded key, so calls share no cipher state.
 * SplitString, Base64Decode and GetDSEnvironment turn raw strings into a collection, text or an
 * environment value, and fall back on empty or unknown input.
 */
using System;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using DocuSign.Integrations.Encryption;

namespace DocuSignSharePointIntegration
{
    /// <summary>Helpers shared by the pages and SharePointController.</summary>
    public static class StaticUtils
    {
        // The project's own key, made once with CryptoKey.GenerateNewKey over RijndaelManaged.
        private const string CryptoKeyBase64 = "6gAAADzSnZOgdM9XIDUIxs+CLf2+nDo9hD0JEvmqEz5YFZZhlQkaSS5MCWaxGfbn6He3a5kplm96AlD+yYuZ9WCR/gufpzHGaOTOcZPUi2tHISmC8qikL34n55K5G4CjsxMFIBrqSEFF8QK1WiXbpXbktqdhFgK47c+Md8CeDU1jK76Az2tRXNnoPAGl79RZS0Eb1GTZQZwQTTJLXtCApuS1US5mW9YLk1nOeNkBEv36Myx+gzjoiukhb4I4Bv4IZ5Yd8J2m8vBrEEALC8nCDjo1UCqkAiOrzcdERetT0o1bxRBD4yJfVEE8E3L43SAAAAAOO/n/kCLkgFoq053eUARsYg5yTQxOFoGa5iS8ws3RDoMAAADEwIkgfl40H67GBoy3Pdv6I0aNU1Qv3zMdFUYdxF2JJUbfepNAHwzZpwDTw4XxdthJIXly4u+ylOBVA2kYFlpQPOFF18NIugQ5tKxUWxytK55t1KPjFkNXLeWy6hujwJGlgoajrJ4VAWd1OS1DXTjEqNjKq0K3bCad7ardldDplfMarxAAAABp+/SzWtLpokrDMyLtU1qcvQAAAAc+uuIQ1wM62uo1tRotELI8hqjFlacBzrAPsYrMyzhS5XkdlQkAmw5ACytrtEFC9xkPRf0wJORgPOwyASV4bQ+y4s+hEHqoO+uZhYp7lRlvzblxvYU7IcGVvVkdzprox54cudFxoOeeZgoSl59Z5KbSwzRsB6+JdsEOC1Ihi2xRsL3sX9xI/SzS0lZ6KIohO9mzSgtlfMDukkIQYpSVfdudwebhbYTKicUImjRZD0427dB4bkBh6zT9/s2ZOAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA==";

        public static void LogMessage(string messageType, string message)
        {
            // The type is matched ignoring case. Any other type, null included, drops the message
            // without logging it.
            if (string.Compare(messageType, "info", true) == 0)
                DocuSignLoggingService.LogInfo(message);
            else if (string.Compare(messageType, "error", true) == 0)
                DocuSignLoggingService.LogError(message);
        }

        private static Crypto NewCrypto()
        {
            // Each call gets its own instance, so concurrent callers never share one cipher
            // object.
            Crypto crypto = new Crypto(new RijndaelManaged());
            // Init runs before the object is returned, so callers only receive a keyed instance.
            crypto.Init(CryptoKeyBase64);
            return crypto;
        }

        /// <summary>
        /// Because both methods use the same key, only Decrypt here can reverse this output.
        /// </summary>
        public static string Encrypt(string data) { return NewCrypto().Encrypt(data); }

        /// <summary>Text that is not Encrypt's output comes back unchanged.</summary>
        public static string Decrypt(string data) { return NewCrypto().Decrypt(data); }

        /// <summary>"key:value;key:value" to a collection; values are URL-decoded.</summary>
        public static NameValueCollection SplitString(string text)
        {
            NameValueCollection result = new NameValueCollection();
            // Null text gives an empty collection, and empty segments from ";;" or a trailing ";"
            // are skipped.
            foreach (string pair in (text ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = pair.IndexOf(':');
                // A pair with no colon or an empty key, such as ":x", is ignored. Only the first
                // colon splits, so "u:a:b" gives key "u" and value "a:b". A repeated key
                // overwrites the earlier value.
                if (colon > 0)
                    result[pair.Substring(0, colon).Trim()] = HttpUtility.UrlDecode(pair.Substring(colon + 1));
            }
            return result;
        }

        /// <summary>Base64 (UTF-8) to text; a '+' turned into a space by URL decoding is restored.</summary>
        public static string Base64Decode(string encoded)
        {
            // Null or empty input is returned as it is, not as an empty string.
            if (string.IsNullOrEmpty(encoded))
                return encoded;
            // For example, "ab c=" becomes "ab+c=" before decoding. Text that is not valid Base64
            // throws FormatException.
            return Encoding.UTF8.GetString(Convert.FromBase64String(encoded.Trim().Replace(' ', '+')));
        }

        /// <summary>The environment named by text (any case); NotSet when empty or unknown.</summary>
        public static DSApiAccess.DocuSignEnv GetDSEnvironment(string name)
        {
            DSApiAccess.DocuSignEnv env;
            // TryParse also accepts numeric text, and IsDefined rejects numbers that are not
            // declared members.
            if (!string.IsNullOrEmpty(name) && Enum.TryParse(name.Trim(), true, out env) && Enum.IsDefined(typeof(DSApiAccess.DocuSignEnv), env))
                return env;
            return DSApiAccess.DocuSignEnv.NotSet;
        }
    }
}
