/*
 * Wires an encrypting storage manager and a bare folder backend into one provider, then writes
 * each command-line argument encrypted, prints its raw stored bytes as hex, and reads it back
 * through both ReadFile forms; finally it checks and deletes file0.
 */
using System;
using System.IO;
using System.Text;
using Example;
using Microsoft.Extensions.DependencyInjection;
using Privivio.Storage;
using Privivio.Storage.Extents;

var provider = new ServiceCollection()
    .RegisterCryptoStorageManagerService<FolderStorageInfo, FolderStorageManager, AesCryptographyInfo>()
    .RegisterStorageManagerService<IStorageManager, FolderStorageManager, FolderStorageInfo>()
    .BuildServiceProvider();
var crypto = provider.GetRequiredService<ICryptoStorageManager<FolderStorageInfo>>();
var plain = provider.GetRequiredService<IStorageManager>();

for (var i = 0; i < args.Length; i++)
{
    var id = $"file{i}";
    var data = Encoding.UTF8.GetBytes(args[i]);
    // The length is the UTF-8 byte count, not the character count.
    await crypto.WriteFile(id, new MemoryStream(data), data.Length);

    var stored = new MemoryStream();
    // The bare backend reads the same temp folder without decrypting, so this prints the bytes as
    // they are stored.
    await plain.ReadFile(id, stored);
    Console.WriteLine($"{id} stored: {Convert.ToHexString(stored.ToArray())}");

    using (var reader = new StreamReader(await crypto.ReadFile(id)))
        Console.WriteLine($"{id} read: \"{await reader.ReadToEndAsync()}\"");

    var output = new MemoryStream();
    await crypto.ReadFile(id, output);
    Console.WriteLine($"{id} read into a stream: \"{Encoding.UTF8.GetString(output.ToArray())}\"");
}

if (args.Length > 0)
{
    Console.WriteLine($"file0 exists: {await crypto.IsFileExists("file0")}");
    await crypto.DeleteFile("file0");
    Console.WriteLine($"file0 exists after delete: {await crypto.IsFileExists("file0")}");
}
Console.WriteLine($"folder: {crypto.StorageInfo.Folder}");
