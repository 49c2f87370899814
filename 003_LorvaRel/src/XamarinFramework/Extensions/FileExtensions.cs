/*
 * Builds paths in the MyDocuments folder and copies embedded resources there. CopyFileFromAssembly
 * writes a manifest resource stream to that folder and returns the full path. It returns an empty
 * string when the file already exists and overwriting is off, so callers can tell whether a copy
 * happened. GetFileFromPersonal only builds the path and never touches the disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace XamarinFramework.Extensions
{
    public static class FileExtensions
    {
        /// <summary>
        /// 复制程序集内的文件到个人目录
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="source"></param>
        /// <param name="targetName"></param>
        public static string CopyFileFromAssembly(this Assembly assembly, string source, string targetName, bool overrideFile = false)
        {
            var target = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), targetName);
            // A second call with overrideFile false returns "" and leaves the existing file as it
            // was.
            if (!overrideFile && File.Exists(target))
            {
                return "";
            }
            //打开embedded resource; a missing resource throws before the target is created
            using (var stream = assembly.GetManifestResourceStream(source) ?? throw new FileNotFoundException(source))
            //复制到指定object
            using (var fileStream = File.Create(target))
            {
                stream.CopyTo(fileStream);
            }
            return target;
        }

        public static string GetFileFromPersonal(string fileName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
        }
    }
}
