/*
 * Wraps an IStorageManager<T> so that stored bytes are encrypted and read bytes are decrypted,
 * using transforms the cryptography config gives for each id. Deletion, existence checks and
 * StorageInfo pass straight through to the inner manager.
 */
using Privivio.Storage.Extents;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Privivio.Storage;

public class CryptoStorageManager<T, TCryptoConfig>(IStorageManager<T> storageManager, TCryptoConfig cryptographyConfig)
    : ICryptoStorageManager<T>
    where T : IStorageInfo
    where TCryptoConfig : ICryptographyInfo
{
    private IStorageManager<T> storageManager = storageManager;
    private TCryptoConfig cryptographyConfig = cryptographyConfig;

    public T StorageInfo => storageManager.StorageInfo;

    public Task DeleteFile(string id)
    {
        return storageManager.DeleteFile(id);
    }

    public Task<bool> IsFileExists(string id)
    {
        return storageManager.IsFileExists(id);
    }

    // decrypt
    public async Task<Stream> ReadFile(string id)
    {
        var decryptor = await cryptographyConfig.GetDecryptor(id);

        // open crypto stream
        var cryptedStream = await storageManager.ReadFile(id);
        // The caller owns the returned stream, and disposing this CryptoStream also disposes the
        // stored stream beneath it, since leaveOpen is not set.
        return new CryptoStream(cryptedStream, decryptor, CryptoStreamMode.Read);
    }

    public async Task ReadFile(string id, Stream outputStream)
    {
        await using (var cryptedStream = await storageManager.ReadFile(id))
        {
            // CopyToAsync reads to the end, so the final padded block is decrypted into
            // outputStream before both streams are disposed.
            await using (var decryptedData = new CryptoStream(cryptedStream, await cryptographyConfig.GetDecryptor(id), CryptoStreamMode.Read))
                await decryptedData.CopyToAsync(outputStream);
        }
    }

    // encrypt
    public async Task WriteFile(string id, Stream data, long length = -1)
    {
        // Read mode with the encryptor makes encryption lazy: ciphertext is produced only as the
        // inner manager reads cryptoData, which pulls plaintext from data.
        var cryptoData = new CryptoStream(
            data,
            await cryptographyConfig.GetEncryptor(id),
            CryptoStreamMode.Read
        );

        // The ciphertext length can differ from the plaintext length, so no length is given.
        await storageManager.WriteFile(id, cryptoData);
    }
}
