/*
 * Keeps one process-wide collection of vehicle libraries loaded from the JSON files in a single
 * folder. init stores the folder, starts an empty collection and then calls read, which parses
 * each top-level .json file. write calls the per-index write overload for every library in the
 * collection. findLibraryFileName maps a library Id back to its file by parsing the files again.
 * Call init first, because the other methods rely on FolderPath and LibraryCollection.
 */
using TellaVan;
using System;
using System.IO;

namespace VelvoTix
{
    public static partial class MiteroGlobalVehicleLibraryCollection
    {
        public static string FolderPath { get; set; } = "";
        public static MiteroVehicleLibraryCollectionMgd LibraryCollection { get;set; }

        public static bool init(string folderPath)
        {
            FolderPath = folderPath;
            LibraryCollection = new MiteroVehicleLibraryCollectionMgd();
            return read();
        }

        public static bool read()
        {
            string searchPattern = "*.json";
            string[] files = Directory.GetFiles(FolderPath, searchPattern, SearchOption.TopDirectoryOnly);
            for (int i = 0; i < files.Length; ++i)
            {
                JsonMiteroLibrary jsonLibrary = readFromFile(files[i]);
                // A file is skipped if readFromFile returns null or fromJsonObject rejects its
                // data. read adds to the current collection and does not replace it.
                if (jsonLibrary != null)
                {
                    MiteroVehicleLibraryMgd vehicleLibrary = new MiteroVehicleLibraryMgd();
                    if (vehicleLibrary.fromJsonObject(jsonLibrary))
                    {
                        LibraryCollection.addVehicleLibrary(vehicleLibrary);
                    }
                }
            }
            return LibraryCollection.vehicleLibrariesCount() > 0;
        }

        public static bool write()
        {
            uint written = 0;
            for (int i = 0; i < LibraryCollection.vehicleLibrariesCount(); ++i)
            {
                if (write(i)) written++;
            }
            return written > 0;
        }

        public static string findLibraryFileName(UInt64 libraryId)
        {
            string searchPattern = "*.json";
            string[] files = Directory.GetFiles(FolderPath, searchPattern, SearchOption.TopDirectoryOnly);
            for (int i = 0; i < files.Length; ++i)
            {
                var filePath = files[i];
                JsonMiteroLibrary jsonLibrary = readFromFile(filePath);
                if (jsonLibrary != null)
                {
                    // The first file whose Id matches is returned; an empty string means no file
                    // matched.
                    if (jsonLibrary.Id == libraryId) return filePath;
                }
            }
            return string.Empty;
        }
    }
}
