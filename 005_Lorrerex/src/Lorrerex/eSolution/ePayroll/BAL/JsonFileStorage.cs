/*
 * Keeps a list of JsonTempFile records as indented JSON in Storage/<name>.json under the
 * application base directory, and manages timestamped CSV copies in an Archieves directory.
 * Instances save, load and delete one list's file. The static members build archive paths from the
 * shared FileCreated stamp. DeleteUnusedFiles removes archived CSVs that no record's FileName
 * still refers to.
 */
namespace Lorrerex.eSolution.ePayroll.BAL
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;

    internal class JsonFileStorage<T> where T : JsonTempFile
    {
        /// <summary>
        /// This class never creates the archive directory, so DeleteUnusedFiles needs it to exist
        /// already.
        /// </summary>
        public static  string ArchieveDirectoryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Archieves");
        private readonly string DirectoryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Storage");
        private string Filename { get; set; }
        private string FilePath { get; set; }
        public static DateTime FileCreated { get; set; }

        /// <summary>
        /// Creates Storage if it is missing. A name of "emp" maps to Storage\emp.json.
        /// </summary>
        public JsonFileStorage(string fileName)
        {
            if (!Directory.Exists(this.DirectoryPath))
                Directory.CreateDirectory(this.DirectoryPath);

            Filename = fileName;
            FilePath = Path.Combine(this.DirectoryPath, Filename + ".json");
        }

        /// <summary>
        /// Maps incoming file paths to archive paths prefixed with FileCreated as yyyyMMddHHmmss,
        /// dropping any path that contains "Seafarerdatatimespay_SELVONEX". Example: FileCreated
        /// 2024-03-05 14:07:09 and "C:\in\pay.csv" give "Archieves\20240305140709pay.csv".
        /// FileCreated is static, so every storage of this T shares one stamp.
        /// </summary>
        public static string[] SetTempFilePath(string[] files) =>
            files.Where(file => !file.Contains("Seafarerdatatimespay_SELVONEX")).Select(file => Path.Combine(ArchieveDirectoryPath, FileCreated.ToString("yyyyMMddHHmmss") + Path.GetFileName(file))).ToArray();

        /// <summary>
        /// Overwrites the whole file with the complete list, so saving an empty list leaves "[]".
        /// </summary>
        public void SaveToFile(List<T> objects)
        {
            var jsonData = JsonConvert.SerializeObject(objects, Formatting.Indented);
            File.WriteAllText(FilePath, jsonData);
        }

        public List<T> LoadFromFile()
        {
            var jsonData = string.Empty;
            var jsonObjs = new List<T>();

            // A missing directory or file gives an empty list, and so does JSON that deserializes
            // to null.
            if (!Directory.Exists(DirectoryPath) || !File.Exists(FilePath))
                return new List<T>();
            else
            {
                jsonData = File.ReadAllText(FilePath);
                jsonObjs.AddRange(JsonConvert.DeserializeObject<List<T>>(jsonData) ?? new List<T>());
                return jsonObjs;
            }                
        }

        public void DeleteFile()
        {
            if (File.Exists(FilePath))
                File.Delete(FilePath);
        }

        /// <summary>
        /// A CSV is kept if its name appears inside any path in any record's FileName. For example,
        /// 20240305140709pay.csv survives while some record lists
        /// ...\Archieves\20240305140709pay.csv.
        /// </summary>
        public void DeleteUnusedFiles(List<T> newEmpList)
        {
            var directoryInfo = new DirectoryInfo(ArchieveDirectoryPath);
            var files = directoryInfo.GetFiles("*.csv");

            foreach (var file in files)
            {
                if (!newEmpList.Any(item => item.FileName.Any(filepath => filepath.Contains(file.Name))))
                    File.Delete(file.FullName);
            }
        }
    }
}
