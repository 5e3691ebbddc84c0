// Stand-in for Anum.Miscellaneous, which no registry serves: only what this library calls.
using Microsoft.Extensions.DependencyInjection;

namespace Anum.Miscellaneous.Extents;

public static class ServiceExtent
{
    /// <summary>
    /// Registers the class T as itself.
    /// </summary>
    public static IServiceCollection Add<T>(this IServiceCollection serviceCollection, ServiceLifetime serviceLifetime) where T : class
    {
        return serviceCollection.Add<T, T>(serviceLifetime);
    }

    /// <summary>
    /// Registers TImpl under TService.
    /// </summary>
    public static IServiceCollection Add<TService, TImpl>(this IServiceCollection serviceCollection, ServiceLifetime serviceLifetime) where TService : class where TImpl : class, TService
    {
        serviceCollection.Add(new ServiceDescriptor(typeof(TService), typeof(TImpl), serviceLifetime));

        return serviceCollection;
    }
}
