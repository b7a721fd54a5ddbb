// Part of the FlexCel stand-in, linked into the Aspose.Cells stand-in too: both open the program's templates.
using System;
using System.IO;

namespace FlexCel.Core
{
    /// <summary>
    /// The program names its templates as Windows finds them, whatever the case ("../upload/reportflex/X.xls" for
    /// Upload/ReportFlex/X.xls): a file not found as written is looked up folder by folder ignoring case (a new
    /// file keeps the name as written).
    /// </summary>
    internal static class TemplatePath
    {
        public static string OnDisk(string path)
        {
            if (File.Exists(path) || !Path.IsPathRooted(path)) return path;
            string[] parts = path.Substring(Path.GetPathRoot(path).Length).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            return OnDisk(Path.GetPathRoot(path), parts, 0) ?? path;
        }

        private static string OnDisk(string folder, string[] parts, int i)
        {
            if (i == parts.Length) return File.Exists(folder) ? folder : null;
            if (!Directory.Exists(folder)) return null;
            if (parts[i] == "..") return OnDisk(Path.GetDirectoryName(folder.TrimEnd('/')), parts, i + 1);
            foreach (string entry in Directory.EnumerateFileSystemEntries(folder))
                if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
                {
                    string found = OnDisk(entry, parts, i + 1);
                    if (found != null) return found;
                }
            return null;
        }
    }
}
