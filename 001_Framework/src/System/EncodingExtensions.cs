namespace System
{
    /// <summary>
    /// 字符串加密
    /// </summary>
    public static class EncodingExtensions
    {
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string EncryptBase64(string val)
        {
            // Throws on a null string; the bytes are always UTF-8, so DecryptBase64 must be used
            // to read the result back.
            return Convert.ToBase64String(Text.Encoding.UTF8.GetBytes(val));
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string DecryptBase64(string val)
        {
            // Input that is not valid Base64 throws FormatException; the decoded bytes are read as
            // UTF-8 with no check.
            return Text.Encoding.UTF8.GetString(Convert.FromBase64String(val));
        }
        /// <summary>
        /// 加密成 base64 和 MD5
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string EncryptBase64AndMD5(string val)
        {
            // Blank or whitespace-only input returns an empty string instead of a hash; null input
            // throws here.
            if (val.Trim().Equals(string.Empty)) return string.Empty;
            var md5 = new Security.Cryptography.MD5CryptoServiceProvider();
            // The 16-byte MD5 digest is Base64 encoded, so every non-blank input gives a
            // 24-character string. This is a one-way hash and cannot be decoded.
            return Convert.ToBase64String(md5.ComputeHash(Text.Encoding.UTF8.GetBytes(val)));
        }
        /// <summary>
        /// 获取文件编码类型
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static Text.Encoding GetFileEncodeType(this string filename)
        {
            using (IO.FileStream fs = new IO.FileStream(filename, IO.FileMode.Open, IO.FileAccess.Read))
            {
                IO.BinaryReader read = new IO.BinaryReader(fs);
                // ReadBytes may return fewer than 3 bytes; a shorter file is padded with zeros, so
                // it is read as having no byte order mark (or FF FE / FE FF for two bytes).
                byte[] bt = read.ReadBytes(3);
                Array.Resize(ref bt, 3);
                //检查Unicode格式的文件头
                if (bt[0] >= 0xEF)
                {
                    //UTF-8格式的文件头
                    if (bt[0] == 0xEF && bt[1] == 0xBB && bt[2] == 0xBF)
                    {
                        return Text.Encoding.UTF8;
                    }
                    //Unicode格式的文件头
                    else if (bt[0] == 0xFF && bt[1] == 0xFE)
                    {
                        return Text.Encoding.Unicode;
                    }
                    //Unicode big endian格式的文件头
                    else if (bt[0] == 0xFE && bt[1] == 0xFF)
                    {
                        return Text.Encoding.BigEndianUnicode;
                    }
                    //默认按 ASNI 处理
                    return Text.Encoding.Default;
                }
                // Files with no byte order mark fall back to the platform default encoding.
                return Text.Encoding.Default;
            }
        }
    }
}
