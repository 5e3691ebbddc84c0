/*
 * Registers storage managers with the container at one chosen lifetime, which is Transient by
 * default.
 */
using Anum.Miscellaneous.Extents;
using Microsoft.Extensions.DependencyInjection;

namespace Privivio.Storage.Extents;

public static class ServiceCollectionExtent
{
    public static IServiceCollection RegisterCryptoStorageManagerService<T, TImpl, TCryptoConfig>(this IServiceCollection serviceCollection, ServiceLifetime serviceLifetime = ServiceLifetime.Transient) where T : class, IStorageInfo, new() where TImpl : class, IStorageManager<T> where TCryptoConfig : class, ICryptographyInfo
    {
        serviceCollection.Add<T>(serviceLifetime);
        serviceCollection.Add<TCryptoConfig>(serviceLifetime);

        // The inner implementation is registered under IStorageManager<T> and the config under
        // TCryptoConfig, so the container can supply both constructor arguments of
        // CryptoStorageManager when ICryptoStorageManager<T> is resolved.
        serviceCollection.Add<IStorageManager<T>, TImpl>(serviceLifetime);
        serviceCollection.Add<ICryptoStorageManager<T>, CryptoStorageManager<T, TCryptoConfig>>(serviceLifetime);

        return serviceCollection;
    }

    public static IServiceCollection RegisterStorageManagerService<T, TImpl, TStorageInfo>(this IServiceCollection serviceCollection, ServiceLifetime serviceLifetime = ServiceLifetime.Transient) where TStorageInfo : class, IStorageInfo where TImpl : class, T, IStorageManager<TStorageInfo> where T : class, IStorageManager
    {
        serviceCollection.Add<TStorageInfo>(serviceLifetime);
        // Maps the service T to TImpl. The constraints require TImpl to also implement
        // IStorageManager<TStorageInfo>, whose info type is registered just above.
        serviceCollection.Add<T, TImpl>(serviceLifetime);

        return serviceCollection;
    }
}
