/*
 * Encrypts strings to Base64 and decrypts them back with a SymmetricAlgorithm supplied by the
 * caller. The constructor blanks the algorithm's key and IV. Init then loads both from a Base64
 * key blob that CryptoKey parses, and Encrypt refuses to run until that has succeeded. Encrypt
 * picks a random IV for each message and stores it in the output. Decrypt reads that IV back, or
 * uses the loaded IV for output that has none. Once initialized, Decrypt returns its input
 * unchanged when the input isn't Base64 or won't decrypt.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace DocuSign.Integrations.Encryption
{
    public class Crypto
    {
        /// <summary>
        /// Init, Encrypt and Decrypt all use this object, and its Key and IV are replaced in place
        /// on the caller's own instance.
        /// </summary>
        private SymmetricAlgorithm Algorithm { get; set; }

        private bool Initialized { get; set; }

        public Crypto(SymmetricAlgorithm algorithm)
        {
            if (algorithm == null)
            {
                throw new ArgumentNullException("algorithm");
            }

            this.Algorithm = algorithm;
            this.Initialized = false;

            // Zero-filled arrays of the current lengths replace the key and IV the algorithm held;
            // Init later overwrites both.
            byte[] rgbKey = new byte[this.Algorithm.Key.Length];
            byte[] rgbIV = new byte[this.Algorithm.IV.Length];

            for (int i = 0; i < this.Algorithm.Key.Length; i++)
            {
                rgbKey[i] = 0;
            }

            for (int i = 0; i < this.Algorithm.IV.Length; i++)
            {
                rgbIV[i] = 0;
            }

            this.Algorithm.Key = rgbKey;
            this.Algorithm.IV = rgbIV;
        }

        public void Init(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("key is null or empty");
            }

            try
            {
                // ReadBase64Key reports a malformed blob by returning false rather than throwing,
                // which leaves Initialized false.
                CryptoKey cryptoKey = new CryptoKey(this.Algorithm);              
                if (cryptoKey.ReadBase64Key(key))
                {
                    this.Algorithm.Key = cryptoKey.Key;
                    this.Algorithm.IV = cryptoKey.IV;
                    this.Initialized = true;
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }

            // A parse that returned false lands here, so Init always ends in
            // IndexOutOfRangeException unless a blob was loaded.
            if (!this.Initialized || this.Algorithm.IV.Length == 0 || this.Algorithm.Key.Length == 0)
            {
                throw new IndexOutOfRangeException("Cryptography not initialized");
            }
        }

        public string Encrypt(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentException("data is null or empty");
            }

            if (!this.Initialized)
            {
                throw new IndexOutOfRangeException("Crypto has not been initialized");
            }

            string encryptedData = string.Empty;
            // The buffer is sized in UTF-8 bytes, not characters: "é" is one char but two bytes.
            byte[] rawDataBuffer = new byte[Encoding.UTF8.GetByteCount(data)];
            UTF8Encoding enc = new UTF8Encoding();
            enc.GetBytes(data, 0, data.Length, rawDataBuffer, 0);

            // Each message gets its own IV, written in front of it after its length.
            byte[] iv = new byte[this.Algorithm.IV.Length];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(iv);
            }

            // The per-message iv is passed explicitly, so Algorithm.IV stays as Init loaded it for
            // Decrypt's no-IV case.
            using (ICryptoTransform encryptor = this.Algorithm.CreateEncryptor(this.Algorithm.Key, iv))
            {
                using (MemoryStream msCrypt = new MemoryStream(rawDataBuffer))
                {
                    // In Read mode, plaintext is pulled from msCrypt through the encryptor. The
                    // last padded block arrives when the source runs out, and a Read of 0 ends the
                    // loop.
                    using (CryptoStream csEncrypt = new CryptoStream(msCrypt, encryptor, CryptoStreamMode.Read))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // Example: a 16-byte IV and 5 bytes of text padded to one 16-byte
                            // block give 1 + 16 + 16 = 33 bytes before Base64.
                            ms.WriteByte((byte)iv.Length);
                            ms.Write(iv, 0, iv.Length);
                            int bytesRead;
                            byte[] buffer = new byte[1024];
                            do
                            {
                                bytesRead = csEncrypt.Read(buffer, 0, 1024);
                                if (bytesRead != 0)
                                {
                                    ms.Write(buffer, 0, bytesRead);
                                }
                            }
                            while (bytesRead > 0);

                            if (ms.Length > 0)
                            {
                                // GetBuffer may be longer than what was written, hence the
                                // ms.Length count.
                                encryptedData = Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
                            }
                        }
                    }
                }
            }

            return encryptedData;
        }

        public string Decrypt(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                // Null or empty input returns before the Initialized check.
                return data;
            }

            if (!this.Initialized)
            {
                throw new IndexOutOfRangeException("Crypto has not been initialized");
            }

            try
            {
                string plainData = string.Empty;
                byte[] encryptedBytes = new byte[data.Length];
                try
                {
                    encryptedBytes = Convert.FromBase64CharArray(data.ToCharArray(), 0, data.Length);
                } 
                catch
                {
                    // Input that is not Base64 is treated as unencrypted text and returned as is.
                    return data;
                }

                // Encrypt's output is one byte longer than whole blocks: the IV's length, the IV, then
                // the message. Whole blocks alone are an older message, made with the key's own IV.
                int offset = encryptedBytes.Length % (this.Algorithm.BlockSize / 8) == 1 ? 1 + encryptedBytes[0] : 0;
                // With 16-byte blocks, 33 bytes gives 33 % 16 = 1, offset 17, and the IV is bytes
                // 1 to 16. With 32 bytes the remainder is 0, so offset is 0 and Algorithm.IV is
                // used.
                byte[] iv = offset == 0 ? this.Algorithm.IV : encryptedBytes.Skip(1).Take(offset - 1).ToArray();
                ICryptoTransform decryptor = this.Algorithm.CreateDecryptor(this.Algorithm.Key, iv);
                using (MemoryStream msDecrypt = new MemoryStream())
                {
                    // Write mode pushes ciphertext through the decryptor into msDecrypt. Any
                    // exception from Write or FlushFinalBlock returns the input.
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write))
                    {
                        try 
                        {
                            csDecrypt.Write(encryptedBytes, offset, encryptedBytes.Length - offset);
                            csDecrypt.FlushFinalBlock();
                            UTF8Encoding enc = new UTF8Encoding();
                            plainData = enc.GetString(msDecrypt.ToArray());
                            return plainData;
                        }
                        catch 
                        {
                            return data;
                        }
                    }
                }
            }
            catch
            {
                // Failures outside that block, such as CreateDecryptor rejecting the IV, also
                // return the input.
                return data;
            }
        }
    }
}
