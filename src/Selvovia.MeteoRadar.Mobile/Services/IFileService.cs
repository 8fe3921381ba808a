/*
 * Contract for file work addressed by relative paths: async saving, reading, existence checks,
 * renaming with overwrite and directory creation, plus helpers for the base directory, the base
 * URL of HTML documents, slash conversion, and reading a counter from bytes.
 */
using System.Threading.Tasks;

namespace Selvovia.MeteoRadar.Mobile.Services
{
    public interface IFileService
    {
        string GetBaseUrlForHtmlDocument(bool seHtmlWithMap);
        string GetBaseDirectory();
        Task SaveNewFile(string reativeFilePathWithFileName, byte[] data);
        Task<byte[]> GetByteArrayFromFile(string reativeFilePathWithFileName);
        Task<bool> FileExists(string reativeFilePathWithFileName);
        Task FileRenameWithOverwrite(string reativeFilePathWithFileNameOld, string reativeFilePathWithFileNameNew);
        string GetLocalFilePath(string fileName);
        Task CreateDirectoriesIfNotExist(string relativePathWithFileName);
        string ConvertSlashInPathForMobile(string percorsoRelativoConNomeFilePubblicazione);
        Task<int> GetCounterFromByteArray(byte[] data);
    }
}
