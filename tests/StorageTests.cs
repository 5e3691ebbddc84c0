/*
 * Tests the crypto storage registration over the folder backend and AES info. They check that
 * stored bytes differ from the plaintext and that both read forms return the text. They also check
 * that existence, delete and storage info pass through, that registration gives its four services
 * one lifetime, and that the backend interface carries an optional Transient service attribute.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Anum.Miscellaneous.Attributes;
using Example;
using Microsoft.Extensions.DependencyInjection;
using Privivio.Storage.Extents;
using Xunit;

namespace Privivio.Storage.Tests;

public class StorageTests
{
    /// <summary>
    /// Lifetime defaults to Transient, so each resolution yields a new manager unless a test passes
    /// another.
    /// </summary>
    private static IServiceCollection Services(ServiceLifetime lifetime = ServiceLifetime.Transient) =>
        new ServiceCollection().RegisterCryptoStorageManagerService<FolderStorageInfo, FolderStorageManager, AesCryptographyInfo>(lifetime);

    private static ICryptoStorageManager<FolderStorageInfo> Crypto(ServiceProvider provider) =>
        provider.GetRequiredService<ICryptoStorageManager<FolderStorageInfo>>();

    /// <summary>
    /// Passes the UTF-8 byte count as the length, e.g. 11 for "secret text".
    /// </summary>
    private static Task Write(IStorageManager manager, string id, string text) =>
        manager.WriteFile(id, new MemoryStream(Encoding.UTF8.GetBytes(text)), Encoding.UTF8.GetByteCount(text));

    [Fact]
    public async Task WriteFileStoresEncryptedBytes()
    {
        var provider = Services().BuildServiceProvider();
        await Write(Crypto(provider), "stored", "secret text");

        var stored = new MemoryStream();
        // Resolves the backend directly, bypassing decryption, to see the raw file.
        await provider.GetRequiredService<IStorageManager<FolderStorageInfo>>().ReadFile("stored", stored);
        Assert.NotEqual(Encoding.UTF8.GetBytes("secret text"), stored.ToArray());
    }

    [Fact]
    public async Task ReadFileDecryptsEachFileInBothForms()
    {
        var provider = Services().BuildServiceProvider();
        // The empty string checks that a zero-length file round-trips.
        foreach (var (id, text) in new[] { ("empty", ""), ("second", "second text") })
        {
            await Write(Crypto(provider), id, text);
            // Resolved again after writing, so reading must not rely on state held by the writing
            // instance.
            var crypto = Crypto(provider);
            using (var reader = new StreamReader(await crypto.ReadFile(id)))
                Assert.Equal(text, await reader.ReadToEndAsync());

            var output = new MemoryStream();
            await crypto.ReadFile(id, output);
            Assert.Equal(text, Encoding.UTF8.GetString(output.ToArray()));
            // Reading into a caller's stream must leave that stream open.
            Assert.True(output.CanWrite);
        }
    }

    [Fact]
    public async Task ExistenceDeleteAndStorageInfoPassThrough()
    {
        // Singleton makes the crypto manager and the backend share one FolderStorageInfo, which
        // Assert.Same needs.
        var provider = Services(ServiceLifetime.Singleton).BuildServiceProvider();
        var crypto = Crypto(provider);
        await Write(crypto, "deleted", "text");

        Assert.True(await crypto.IsFileExists("deleted"));
        await crypto.DeleteFile("deleted");
        Assert.False(await crypto.IsFileExists("deleted"));
        Assert.Same(provider.GetRequiredService<IStorageManager<FolderStorageInfo>>().StorageInfo, crypto.StorageInfo);
    }

    [Fact]
    public void RegisterCryptoStorageManagerServiceUsesOneLifetime()
    {
        var services = Services(ServiceLifetime.Scoped);

        Assert.Equal(4, services.Count);
        Assert.All(services, service => Assert.Equal(ServiceLifetime.Scoped, service.Lifetime));
        // Scoped services are resolved from a scope, not the root provider.
        var crypto = services.BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<ICryptoStorageManager<FolderStorageInfo>>();
        Assert.IsType<CryptoStorageManager<FolderStorageInfo, AesCryptographyInfo>>(crypto);
    }

    [Fact]
    public void RegisterStorageManagerServiceResolvesTheBackend()
    {
        var provider = new ServiceCollection()
            .RegisterStorageManagerService<IStorageManager, FolderStorageManager, FolderStorageInfo>()
            .BuildServiceProvider();

        Assert.IsType<FolderStorageManager>(provider.GetRequiredService<IStorageManager>());
    }

    [Fact]
    public void StorageManagerIsMarkedOptional()
    {
        // The attribute is looked up on the open generic interface type.
        var attribute = typeof(IStorageManager<>).GetCustomAttribute<ServiceAttribute>();

        Assert.True(attribute.Optional);
        Assert.Equal(ServiceLifetime.Transient, attribute.Lifetime);
    }
}
