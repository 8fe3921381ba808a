/*
 * Resolves app-relative paths against a base directory given at construction, and reads, writes,
 * checks, renames and creates folders there. Synchronous calls are returned as completed tasks.
 * Every path goes through GetLocalFilePath, which turns backslashes into forward slashes first.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Selvovia.MeteoRadar.Mobile.Services;

namespace Selvovia.MeteoRadar.Mobile.Droid
{
    public class FileServiceAndroid : IFileService
    {
        public class Parameters
        {
            public string BaseDirectoryFilePath { get; set; }
        }

        private readonly Parameters _parameters;

        public FileServiceAndroid(Parameters parameters)
        {
            _parameters = parameters;
        }

        public string GetBaseUrlForHtmlDocument(bool seHtmlWithMap)
        {
            return "file:///android_asset/" + (seHtmlWithMap ? "MapOverlay.html" : "MapSimple.html");
        }

        public string GetBaseDirectory()
        {
            return _parameters.BaseDirectoryFilePath;
        }

        public async Task SaveNewFile(string reativeFilePathWithFileName, byte[] data)
        {
            await File.WriteAllBytesAsync(GetLocalFilePath(reativeFilePathWithFileName), data);
        }

        public async Task<byte[]> GetByteArrayFromFile(string reativeFilePathWithFileName)
        {
            return await File.ReadAllBytesAsync(GetLocalFilePath(reativeFilePathWithFileName));
        }

        public Task<bool> FileExists(string reativeFilePathWithFileName)
        {
            return Task.FromResult(File.Exists(GetLocalFilePath(reativeFilePathWithFileName)));
        }

        public Task FileRenameWithOverwrite(string reativeFilePathWithFileNameOld, string reativeFilePathWithFileNameNew)
        {
            // The true argument replaces an existing target instead of throwing; a missing source
            // file still throws.
            File.Move(GetLocalFilePath(reativeFilePathWithFileNameOld), GetLocalFilePath(reativeFilePathWithFileNameNew), true);
            return Task.CompletedTask;
        }

        public string GetLocalFilePath(string fileName)
        {
            // Example: base /data/files and "radar\a.png" give /data/files/radar/a.png. A rooted
            // fileName would make Path.Combine drop the base.
            return Path.Combine(_parameters.BaseDirectoryFilePath, ConvertSlashInPathForMobile(fileName));
        }

        public Task CreateDirectoriesIfNotExist(string relativePathWithFileName)
        {
            // Creates only the missing parent folders of the file, not the file itself.
            Directory.CreateDirectory(Path.GetDirectoryName(GetLocalFilePath(relativePathWithFileName)));
            return Task.CompletedTask;
        }

        public string ConvertSlashInPathForMobile(string percorsoRelativoConNomeFilePubblicazione)
        {
            return percorsoRelativoConNomeFilePubblicazione.Replace('\\', '/');
        }

        // Il file indice del giorno contiene il numero di immagini disponibili
        public Task<int> GetCounterFromByteArray(byte[] data)
        {
            // Bytes "12\n" trim to "12" and give 12; empty or non-numeric content makes int.Parse
            // throw.
            return Task.FromResult(int.Parse(Encoding.UTF8.GetString(data).Trim()));
        }
    }
}
