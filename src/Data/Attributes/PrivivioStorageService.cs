/*
 * Attribute for storage services: each constructor hands its lifetime, optional flag or both on to
 * ServiceAttribute, and IStorageManager<T> carries it with optional true.
 */
using Anum.Miscellaneous.Attributes;
using Microsoft.Extensions.DependencyInjection;

namespace Privivio.Data.Attributes;

public class PrivivioStorageService : ServiceAttribute
{
    public PrivivioStorageService()
    {
    }
    public PrivivioStorageService(ServiceLifetime lifetime) : base(lifetime)
    {
    }
    public PrivivioStorageService(bool optional) : base(optional)
    {
    }
    public PrivivioStorageService(ServiceLifetime lifetime, bool optional) : base(lifetime, optional)
    {
    }
}
