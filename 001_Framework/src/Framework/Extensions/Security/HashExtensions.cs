/*
 * Turns text or bytes into lowercase hexadecimal digests using MD5, SHA-1, SHA-256 or SHA-512.
 * Each string overload encodes its text first (UTF-8 unless another encoding is passed), hashes
 * the bytes, then writes every digest byte as two hex digits. Output length is therefore twice the
 * digest size: 32, 40, 64 or 128 characters. Only MD5 also takes raw bytes, and its string
 * overload delegates to that byte version.
 */
using System.Security.Cryptography;
using System.Text;

namespace Framework.Extensions.Security {
    public static class HashExtensions {
        /// <summary>
        /// MD5计算
        /// </summary>
        /// <param name="value"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string GetMd5(string value, Encoding encoding = null) {
            // A null encoding falls back to UTF-8, so the same text hashed under another encoding
            // gives a different digest.
            if (encoding == null) {
                encoding = Encoding.UTF8;
            }
            var byData = encoding.GetBytes(value);
            return GetMd5(byData);
        }

        public static string GetMd5(byte[] bytes) {
            var builder = new StringBuilder();
            using (var md5 = new MD5CryptoServiceProvider()) {
                // Swaps the local reference to the 16-byte digest; the caller's array is left
                // unchanged.
                bytes = md5.ComputeHash(bytes);
            }
            foreach (var bt in bytes) {
                // "x2" pads to two lowercase digits, e.g. byte 0x0A becomes "0a", so each byte's
                // position in the string stays fixed.
                builder.AppendFormat("{0:x2}", bt);
            }
            return builder.ToString();
        }

        public static string GetSha1(string value, Encoding encoding = null) {
            var builder = new StringBuilder();
            var sha = new SHA1Managed();
            if (encoding == null) {
                encoding = Encoding.UTF8;
            }
            // Same pipeline as MD5: encode, hash, then hex-format each of the 20 digest bytes.
            var bytes = sha.ComputeHash(encoding.GetBytes(value));
            foreach (var bt in bytes) {
                builder.AppendFormat("{0:x2}", bt);
            }
            return builder.ToString();
        }

        public static string GetSha256(string value, Encoding encoding = null) {
            var builder = new StringBuilder();
            var sha = new SHA256Managed();
            if (encoding == null) {
                encoding = Encoding.UTF8;
            }
            // The SHA-256 digest is 32 bytes, giving 64 hex characters.
            var bytes = sha.ComputeHash(encoding.GetBytes(value));
            foreach (var bt in bytes) {
                builder.AppendFormat("{0:x2}", bt);
            }
            return builder.ToString();
        }

        public static string GetSha512(string value, Encoding encoding = null) {
            var builder = new StringBuilder();
            var sha = new SHA512Managed();
            if (encoding == null) {
                encoding = Encoding.UTF8;
            }
            // The SHA-512 digest is 64 bytes, giving 128 hex characters.
            var bytes = sha.ComputeHash(encoding.GetBytes(value));
            foreach (var bt in bytes) {
                builder.AppendFormat("{0:x2}", bt);
            }
            return builder.ToString();
        }
    }
}
