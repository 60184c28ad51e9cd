/*
 * Builds and parses the Base64 key blob that Crypto.Init reads. GenerateNewKey has the algorithm
 * create a fresh key and IV. It then writes five length-prefixed sections: random filler, key,
 * filler, IV, filler. ReadBase64Key decodes the Base64 and ReadKey walks the same layout, skipping
 * the filler and keeping the key and IV, so the writer and the reader must agree on section order.
 * On failure the methods return an empty string or false rather than throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace DocuSign.Integrations.Encryption
{
    public class CryptoKey
    {
        public CryptoKey(SymmetricAlgorithm algorithm)
        {
            if (algorithm == null)
            {
                throw new ArgumentNullException("algorithm is null");
            }
            Algorithm = algorithm;
        }


        public byte[] Key { get; private set; }

        public byte[] IV { get; private set; }

        private SymmetricAlgorithm Algorithm { get; set; }

        public string GenerateNewKey()
        {
            // These calls regenerate the key and IV on the algorithm object that was passed in.
            this.Algorithm.GenerateIV();
            this.Algorithm.GenerateKey();

            this.Key = this.Algorithm.Key;
            this.IV = this.Algorithm.IV;

            // generate some confusion to hide the key length
            var prefix = GenerateConfusion();
            var middle = GenerateConfusion();
            var postfix = GenerateConfusion();

            // concatenate everything together
            String base64Key = String.Empty;
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                    {
                        // Each section is a four-byte little-endian Int32 count followed by the
                        // raw bytes, so a 200-byte prefix takes 204 bytes.
                        binaryWriter.Write(prefix.Length);
                        binaryWriter.Write(prefix);

                        binaryWriter.Write(this.Key.Length);
                        binaryWriter.Write(this.Key);

                        binaryWriter.Write(middle.Length);
                        binaryWriter.Write(middle);

                        binaryWriter.Write(this.IV.Length);
                        binaryWriter.Write(this.IV);

                        binaryWriter.Write(postfix.Length);
                        binaryWriter.Write(postfix);

                        binaryWriter.Flush();
                        byte[] buffer = memoryStream.GetBuffer();
                        base64Key = Convert.ToBase64String(buffer);
                    }
                }
            }
            catch
            {
                // eat it
            }

            // Empty if writing failed.
            return base64Key;
        }

        public bool ReadBase64Key(string base64Key)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(base64Key))
            {
                try
                {
                    byte[] buffer = Base64Decode(base64Key);
                    if (buffer != null)
                    {
                        using (MemoryStream memoryStream = new MemoryStream(buffer))
                        {
                            result = this.ReadKey(memoryStream);
                        }
                    }
                }
                catch
                {
                    // eat it                
                }
            }
            return result;
        }

        private bool ReadKey(Stream stream)
        {
            bool result = false;
            try
            {
                using (BinaryReader binaryReader = new BinaryReader(stream))
                {
                    // read prefix
                    int prefixLength = binaryReader.ReadInt32();
                    // ReadBytes returns only the bytes that remain when asked for more, while a
                    // negative length throws and makes the method return false.
                    binaryReader.ReadBytes(prefixLength);

                    // load key
                    int keyLength = binaryReader.ReadInt32();
                    this.Key = binaryReader.ReadBytes(keyLength);

                    // read middle
                    int middleLength = binaryReader.ReadInt32();
                    binaryReader.ReadBytes(middleLength);

                    // load vector
                    int vectorLength = binaryReader.ReadInt32();
                    // The trailing filler is never read.
                    this.IV = binaryReader.ReadBytes(vectorLength);

                    result = true;
                }
            }
            catch
            {
                // eat it
            }

            return result;
        }

        private byte[] GenerateConfusion()
        {
            var random = new Random();
            // The upper bounds are exclusive, so each filler is 128 to 255 bytes long, with byte
            // values from 0 to 255.
            int length = random.Next(128, 256);
            byte[] pad = new byte[length];
            for (int index = 0; index < length; index++)
            {
                pad[index] = (byte)random.Next(256);
            }
            return pad;
        }

        private byte[] Base64Decode(string encodedStr)
        {
            if (string.IsNullOrEmpty(encodedStr))
            {
                return null;
            }

            // A FormatException thrown here is caught by ReadBase64Key, which then returns false.
            byte[] targetArray = Convert.FromBase64String(encodedStr);
            return targetArray;
        }
    }
}
