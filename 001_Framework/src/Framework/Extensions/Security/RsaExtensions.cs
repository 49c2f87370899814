/*
 * Wraps RSA encryption, decryption, signing and verification around keys held as XML strings. An
 * instance makes one key pair in its constructor and keeps the XML of both halves. Its instance
 * methods forward to static overloads, passing the public key for Encrypt and VerifyData and the
 * private key for Decrypt and SignData. Each static byte method loads the key into a new provider
 * per call. The string overloads convert text to UTF-8 and ciphertext or signatures to and from
 * Base64 before delegating. Data longer than one RSA block is split into chunks, so a ciphertext
 * must be decrypted with a key of the same size.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Framework.Extensions.Security {
    public class RsaExtensions {
        private readonly string _privateKey;
        private readonly string _publicKey;
        /// <summary>
        /// Creates a fresh key pair of the provider's default size, so every instance has different
        /// keys. Data encrypted by one instance can be decrypted elsewhere only through the static
        /// Decrypt with that instance's PrivateKey.
        /// </summary>
        public RsaExtensions() {
            //生成秘钥
            using (RSACryptoServiceProvider rsaProvider = new RSACryptoServiceProvider()) {
                // Passing false exports only the modulus and exponent; passing true on the next
                // line also includes the private parameters. The provider is disposed after
                // export, and each call later rebuilds a provider from this XML.
                _publicKey = rsaProvider.ToXmlString(false);
                _privateKey = rsaProvider.ToXmlString(true);
            }
        }
        public string PublicKey {
            get {
                return _publicKey;
            }
        }
        /// <summary>
        /// This XML holds the private parameters, so whoever holds it can decrypt this instance's
        /// ciphertext and produce its signatures.
        /// </summary>
        public string PrivateKey {
            get {
                return _privateKey;
            }
        }

        #region RSA机密解密
        /// <summary>
        /// RSA机密解密
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public byte[] Encrypt(byte[] source) {
            // Instance encryption always uses this instance's public key; only its private key,
            // through Decrypt, reverses it.
            return Encrypt(source, _publicKey);
        }

        /// <summary>
        /// RSA机密解密
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public byte[] Decrypt(byte[] source) {
            return Decrypt(source, _privateKey);
        }

        /// <summary>
        /// RSA数字签名
        /// </summary>
        /// <param name="source"></param>
        /// <param name="hashType"></param>
        /// <returns></returns>
        public byte[] SignData(byte[] source, string hashType) {
            // Signs with the private key; VerifyData checks the result against the matching public
            // key.
            return SignData(source, hashType, _privateKey);
        }

        /// <summary>
        /// RSA验签名检查
        /// </summary>
        /// <param name="source"></param>
        /// <param name="signData"></param>
        /// <param name="hashType"></param>
        /// <returns></returns>
        public bool VerifyData(byte[] source, byte[] signData, string hashType) {
            return VerifyData(source, signData, hashType, _publicKey);
        }

        /// <summary>
        /// RSA机密解密
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public string Encrypt(string source) {
            return Encrypt(source, _publicKey);
        }

        /// <summary>
        /// RSA机密解密
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public string Decrypt(string source) {
            return Decrypt(source, _privateKey);
        }

        /// <summary>
        /// RSA数字签名
        /// </summary>
        /// <param name="source"></param>
        /// <param name="hashType"></param>
        /// <returns></returns>
        public string SignData(string source, string hashType) {
            // PrivateKey returns the same field that the byte overloads use, so both routes sign
            // with one key.
            return SignData(source, hashType, PrivateKey);
        }

        /// <summary>
        /// RSA验签名检查
        /// </summary>
        /// <param name="source"></param>
        /// <param name="signData"></param>
        /// <param name="hashType"></param>
        /// <returns></returns>
        public bool VerifyData(string source, string signData, string hashType) {
            return VerifyData(source, signData, hashType, _publicKey);
        }

        /// <summary>
        /// RSA机密解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static byte[] Encrypt(byte[] source, string publicKey) {
            using (var provider = new RSACryptoServiceProvider()) {
                // PKCS#1 v1.5 padding (the false argument) takes 11 bytes of each block. A block
                // therefore carries at most KeySize/8 − 11 bytes of data: 117 for a 1024-bit key.
                provider.FromXmlString(publicKey);

                //字节总数
                int total = provider.KeySize / 8 - 11;
                //总数目小于指定存储空间
                if (source.Length <= total) {
                    // Input that fits one block is encrypted in a single call and yields one
                    // KeySize/8-byte block.
                    return provider.Encrypt(source, false);
                }
                //否则循环读，一次读多少写多少
                using (MemoryStream sstream = new MemoryStream(source)) {
                    using (MemoryStream dstream = new MemoryStream()) {
                        // Longer input is cut into chunks of up to 117 bytes (for 1024 bits). For
                        // example, 300 bytes become chunks of 117, 117 and 66, and their three
                        // 128-byte ciphertexts join into 384 bytes.
                        byte[] buffereach = new byte[total];
                        int bufferCount = sstream.Read(buffereach, 0, total);
                        // 片段 Encrypt        
                        while (bufferCount > 0) {
                            // The copy takes exactly the bytes read, so the short final chunk
                            // carries no leftover bytes from the previous read.
                            byte[] bufferSu = new byte[bufferCount];
                            Array.Copy(buffereach, 0, bufferSu, 0, bufferCount);
                            var encryBuffer = provider.Encrypt(bufferSu, false);
                            dstream.Write(encryBuffer, 0, encryBuffer.Length);
                            bufferCount = sstream.Read(buffereach, 0, total);
                        }
                        return dstream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// RSA机密解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        public static byte[] Decrypt(byte[] source, string privateKey) {
            using (var provider = new RSACryptoServiceProvider()) {
                // The private key must match the public key used to encrypt, and its size must
                // match too, since block boundaries come from KeySize.
                provider.FromXmlString(privateKey);

                //字节总数
                int total = provider.KeySize / 8;
                //总数目小于指定存储空间
                if (source.Length <= total) {
                    // Input up to one block long is decrypted in a single call.
                    return provider.Decrypt(source, false);
                }

                //否则一次读多少写多少
                using (MemoryStream sstream = new MemoryStream(source)) {
                    using (MemoryStream dstream = new MemoryStream()) {
                        // Each encrypted chunk became exactly KeySize/8 bytes, so reading that
                        // many at a time recovers one block per step. For example, 384 bytes give
                        // three 128-byte blocks that decrypt to 117 + 117 + 66 = 300 bytes.
                        byte[] buffereach = new byte[total];
                        int bufferCount = sstream.Read(buffereach, 0, total);
                        //片段 Decrypt        
                        while (bufferCount > 0) {
                            byte[] bufferSu = new byte[bufferCount];
                            Array.Copy(buffereach, 0, bufferSu, 0, bufferCount);
                            // Blocks are decrypted separately and written in order. A length that
                            // is not a multiple of the block size leaves a short final block,
                            // which the provider rejects with an exception.
                            var decryBuffer = provider.Decrypt(bufferSu, false);
                            dstream.Write(decryBuffer, 0, decryBuffer.Length);
                            bufferCount = sstream.Read(buffereach, 0, total);
                        }
                        return dstream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// RSA数字签名
        /// </summary>
        /// <param name="source"></param>
        /// <param name="hashType"></param>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        public static byte[] SignData(byte[] source, string hashType, string privateKey) {
            using (var provider = new RSACryptoServiceProvider()) {
                provider.FromXmlString(privateKey);
                // hashType is passed as the hash argument; a name such as "SHA256" is resolved to
                // an algorithm by the framework, and the data is hashed before signing.
                return provider.SignData(source, hashType);
            }
        }

        /// <summary>
        /// RSA验签名检查
        /// </summary>
        /// <param name="source"></param>
        /// <param name="signData"></param>
        /// <param name="hashType"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static bool VerifyData(byte[] source, byte[] signData, string hashType, string publicKey) {
            using (var provider = new RSACryptoServiceProvider()) {
                provider.FromXmlString(publicKey);
                // Recomputes the hash with the same algorithm name and returns false, rather than
                // throwing, when the signature does not match.
                return provider.VerifyData(source, hashType, signData);
            }
        }

        /// <summary>
        /// RSA机密解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static string Encrypt(string source, string publicKey) {
            // Text is encoded as UTF-8 and the ciphertext is returned as Base64, the form that the
            // string Decrypt expects.
            var dataBytes = Encoding.UTF8.GetBytes(source);
            dataBytes = Encrypt(dataBytes, publicKey);
            return Convert.ToBase64String(dataBytes);
        }

        /// <summary>
        /// RSA机密解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        public static string Decrypt(string source, string privateKey) {
            // Base64 decoding comes first, so malformed input fails with a FormatException before
            // any RSA work.
            var dataBytes = Convert.FromBase64String(source);
            dataBytes = Decrypt(dataBytes, privateKey);
            // Decrypted bytes are read back as UTF-8, mirroring the string Encrypt.
            return Encoding.UTF8.GetString(dataBytes);
        }

        /// <summary>
        /// RSA数字签名
        /// </summary>
        /// <param name="source"></param>
        /// <param name="hashType"></param>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        public static string SignData(string source, string hashType, string privateKey) {
            var dataBytes = Encoding.UTF8.GetBytes(source);

            // The signature is returned as Base64, the form that the string VerifyData decodes.
            var signBytes = SignData(dataBytes, hashType, privateKey);
            return Convert.ToBase64String(signBytes);
        }

        /// <summary>
        /// RSA验签名检查
        /// </summary>
        /// <param name="source"></param>
        /// <param name="signData"></param>
        /// <param name="hashType"></param>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public static bool VerifyData(string source, string signData, string hashType, string publicKey) {
            var dataBytes = Encoding.UTF8.GetBytes(source);
            // The data must be encoded exactly as when signed (UTF-8 here), or verification
            // returns false.
            var signBytes = Convert.FromBase64String(signData);
            return VerifyData(dataBytes, signBytes, hashType, publicKey);
        }
        #endregion RSA机密解密
    }
}
