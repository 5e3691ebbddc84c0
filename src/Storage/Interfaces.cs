using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Privivio.Storage;

/// <summary>
/// Marked with optional set to true.
/// </summary>
[Data.Attributes.PrivivioStorageService(true)]
public interface IStorageManager<T> : IStorageManager where T : IStorageInfo
{
    T StorageInfo { get; }
}

/// <summary>
/// Supplies a transform per file id; encryptor and decryptor for the same id must be inverses.
/// </summary>
public interface ICryptographyInfo
{
    public Task<ICryptoTransform> GetEncryptor(string id);
    public Task<ICryptoTransform> GetDecryptor(string id);
}

public interface IStorageManager
{
    public Task DeleteFile(string id);
    public Task<bool> IsFileExists(string id);
    public Task<Stream> ReadFile(string id);
    public Task ReadFile(string id, Stream outputStream);
    /// <summary>
    /// A length of -1 means the length is not given.
    /// </summary>
    public Task WriteFile(string id, Stream data, long length = -1);
}

/// <summary>
/// Describes where a storage manager keeps its files.
/// </summary>
public interface IStorageInfo
{
}

/// <summary>
/// A storage manager that encrypts on write and decrypts on read.
/// </summary>
public interface ICryptoStorageManager<T> : IStorageManager<T> where T : IStorageInfo
{
}
