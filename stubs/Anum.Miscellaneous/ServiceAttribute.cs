// Stand-in for Anum.Miscellaneous, which no registry serves: only what this library calls.
using System;
using Microsoft.Extensions.DependencyInjection;

namespace Anum.Miscellaneous.Attributes;

/// <summary>
/// Marks a service with its lifetime and whether it is optional; a value not given is Transient and
/// not optional.
/// </summary>
public class ServiceAttribute(ServiceLifetime lifetime, bool optional) : Attribute
{
    public ServiceAttribute() : this(ServiceLifetime.Transient, false)
    {
    }
    public ServiceAttribute(ServiceLifetime lifetime) : this(lifetime, false)
    {
    }
    public ServiceAttribute(bool optional) : this(ServiceLifetime.Transient, optional)
    {
    }

    public ServiceLifetime Lifetime { get; } = lifetime;
    public bool Optional { get; } = optional;
}
