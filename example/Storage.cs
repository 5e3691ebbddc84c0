using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Privivio.Storage;

namespace Example;

/// <summary>
/// Names the folder that FolderStorageManager keeps its files in.
/// </summary>
public class FolderStorageInfo : IStorageInfo
{
    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "privivio-example");
}

/// <summary>
/// Keeps each file under its id in the folder that its storage info names.
/// </summary>
public class FolderStorageManager(FolderStorageInfo storageInfo) : IStorageManager<FolderStorageInfo>
{
    public FolderStorageInfo StorageInfo => storageInfo;

    private string PathOf(string id) => Path.Combine(storageInfo.Folder, id);

    public Task DeleteFile(string id)
    {
        File.Delete(PathOf(id));
        return Task.CompletedTask;
    }

    public Task<bool> IsFileExists(string id) => Task.FromResult(File.Exists(PathOf(id)));

    public Task<Stream> ReadFile(string id) => Task.FromResult<Stream>(File.OpenRead(PathOf(id)));

    public async Task ReadFile(string id, Stream outputStream)
    {
        await using var file = File.OpenRead(PathOf(id));
        await file.CopyToAsync(outputStream);
    }

    public async Task WriteFile(string id, Stream data, long length = -1)
    {
        Directory.CreateDirectory(storageInfo.Folder);
        await using var file = File.Create(PathOf(id));
        await data.CopyToAsync(file);
        // A given length is kept as the file's size, as an upload's content length would be.
        if (length >= 0) file.SetLength(length);
    }
}

/// <summary>
/// AES with one random key for the process and an IV derived from the file id.
/// </summary>
public class AesCryptographyInfo : ICryptographyInfo
{
    private static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);

    private static ICryptoTransform Create(string id, bool encrypt)
    {
        using var aes = Aes.Create();
        var iv = SHA256.HashData(Encoding.UTF8.GetBytes(id))[..16];
        return encrypt ? aes.CreateEncryptor(Key, iv) : aes.CreateDecryptor(Key, iv);
    }

    public Task<ICryptoTransform> GetEncryptor(string id) => Task.FromResult(Create(id, true));

    public Task<ICryptoTransform> GetDecryptor(string id) => Task.FromResult(Create(id, false));
}
