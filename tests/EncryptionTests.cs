/*
 * Exercises Crypto and CryptoKey directly, without hosts. A key from GenerateNewKey goes to Init,
 * and any Crypto given that same key can Decrypt what Encrypt produced. Encrypt before Init
 * throws, and Decrypt hands back unchanged text it did not produce.
 */
using System;
using System.Security.Cryptography;
using DocuSign.Integrations.Encryption;
using Xunit;

namespace Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void EncryptsAndDecryptsWithAGeneratedKey()
        {
            string key = new CryptoKey(new RijndaelManaged()).GenerateNewKey();
            var crypto = new Crypto(new RijndaelManaged());
            crypto.Init(key);

            string encrypted = crypto.Encrypt("proxy password");
            Assert.NotEqual("proxy password", encrypted);
            Assert.Equal("proxy password", crypto.Decrypt(encrypted));

            // Another Crypto with the same key reads it too.
            var other = new Crypto(new RijndaelManaged());
            other.Init(key);
            Assert.Equal("proxy password", other.Decrypt(encrypted));
        }

        [Fact]
        public void RefusesEncryptBeforeInit()
        {
            // Init is never called here, and the test fixes IndexOutOfRangeException as what
            // Encrypt throws in that state.
            Assert.Throws<IndexOutOfRangeException>(() => new Crypto(new RijndaelManaged()).Encrypt("text"));
        }

        [Fact]
        public void DecryptGivesBackTextThatIsNotItsOutput()
        {
            var crypto = new Crypto(new RijndaelManaged());
            crypto.Init(new CryptoKey(new RijndaelManaged()).GenerateNewKey());
            // Plain text, another string this Crypto did not produce, and the empty string all
            // come back unchanged instead of failing.
            Assert.Equal("plain password", crypto.Decrypt("plain password"));
            Assert.Equal("QUJDRA==", crypto.Decrypt("QUJDRA=="));
            Assert.Equal("", crypto.Decrypt(""));
        }
    }
}
