/*
 * Produces random salts and passwords, and hashes passwords with a salt. Salts are
 * cryptographically random bytes returned as Base64. EncodePassword decodes such a Base64 salt and
 * puts it before the UTF-16 bytes of the password. It then returns the Base64 SHA-1 of that
 * combined buffer, so a stored hash can be reproduced only with the same salt string. MakePassword
 * draws each character at random from a fixed alphabet.
 */
using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// 密码生成
/// 密码加密盐生成
/// </summary>
namespace Framework.Extensions.Security {
    public static class MemberShip {
        /// <summary>
        /// 获取密码加密盐（16字节）
        /// </summary>
        /// <returns></returns>
        public static string GenerateSalt() {
            // 16 bytes encode to a 24-character Base64 string: six 4-character groups, the last
            // ending in "==".
            return GenerateSalt(16);
        }

        /// <summary>
        /// 生成密码加密盐
        /// </summary>
        /// <param name="saltLength">盐的位数</param>
        /// <returns>密盐字符串</returns>
        public static string GenerateSalt(this int saltLength) {
            var byData = new Byte[saltLength];
            using (var provider = new RNGCryptoServiceProvider()) {
                provider.GetBytes(byData);
            }

            // Base64 keeps the salt storable as text; EncodePassword turns it back into the same
            // bytes with FromBase64String.
            return Convert.ToBase64String(byData);
        }

        public static string EncodePassword(this string pass) {
            return EncodePassword(pass, "AAAAAAAAAAAAAAAAAAAAAA==");
        }

        /// <summary>
        /// 根据传来的明文，生成密文
        /// </summary>
        /// <param name="password">加密的密码</param>
        /// <param name="passwordSalt">加密的盐</param>
        /// <returns></returns>
        public static string EncodePassword(this string password, string passwordSalt) {
            // Encoding.Unicode is UTF-16 little-endian, so each character is two bytes; "ab"
            // becomes 4 bytes.
            var bytePass = Encoding.Unicode.GetBytes(password);
            var byteSalt = Convert.FromBase64String(passwordSalt);
            var byRet = new Byte[byteSalt.Length + bytePass.Length];
            Byte[] byHash = null;
            // The salt goes first and the password second. Changing this order or the text
            // encoding changes every resulting hash.
            Buffer.BlockCopy(byteSalt, 0, byRet, 0, byteSalt.Length);
            Buffer.BlockCopy(bytePass, 0, byRet, byteSalt.Length, bytePass.Length);

            using (SHA1 sha = SHA1.Create()) {
                byHash = sha.ComputeHash(byRet);
            }

            // SHA-1 yields 20 bytes, which Base64-encode to 28 characters.
            return Convert.ToBase64String(byHash);
        }

        /// <summary>
        /// 生成密码随机数密码
        /// </summary>
        /// <param name="pwdlen">密码长度</param>
        /// <returns></returns>
        public static string MakePassword(int pwdlen) {
            // The alphabet has 104 characters. The 14 symbols appear three times, so each symbol
            // is drawn three times as often as a single letter or digit.
            string chars = "abcdefghijklmnopqrstuvwxyz~!@#$%^&*()_+|0123456789~!@#$%^&*()_+|ABCDEFGHIJKLMNOPQRSTUVWXYZ~!@#$%^&*()_+|";
            string password = "";
            // A requested length above 104 returns this message text followed by the alphabet
            // size, rather than a password.
            if (pwdlen > chars.Length) {
                return "长度过长！" + chars.Length;
            }
            using (var rd = new RNGCryptoServiceProvider()) {
                var buffer = new byte[4];
                var k = 0;
                for (var i = 0; i < pwdlen; i++) {
                    rd.GetBytes(buffer);
                    // Four random bytes read as an unsigned integer, reduced modulo 104, give an
                    // index from 0 to 103; e.g. 210 % 104 = 2 selects 'c'.
                    k = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)chars.Length);
                    password += chars[k];
                }
            }
            return password;
        }
    }
}
