/*
 * Wires the queue check into a host: AddQueueValidator registers the name storage, RabbitMQ client
 * and validator as singletons, and ApplyQueueValidation, called on the built host, resolves the
 * validator and runs it synchronously.
 */
using System.Reflection;
using RabbitMQ.Client;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Norrador.Core.Queue.Validator.Infrastructure;

/// <summary>
/// Контейнер расширений для валидации очередей
/// </summary>
[UsedImplicitly]
public static class QueueValidatorExtensions
{
    /// <inheritdoc cref="AddQueueValidator(IServiceCollection, Assembly)"/>
    [UsedImplicitly]
    [NotNull]
    public static IServiceCollection AddQueueValidator<T>([NotNull] this IServiceCollection services)
    {
        // Scans the assembly that declares T.
        services
            .AddQueueValidator(typeof(T).Assembly);
        return services;
    }

    /// <summary>
    /// Добавляет сервисы для валидации очередей
    /// </summary>
    /// <param name="services"/>
    /// <param name="assembly">Сборка, в которой ищутся очереди</param>
    [UsedImplicitly]
    [NotNull]
    public static IServiceCollection AddQueueValidator([NotNull] this IServiceCollection services, Assembly assembly)
    {
        // TryAdd keeps the first registration, so a second call with another assembly leaves the
        // first assembly in effect.
        services.TryAddSingleton(new AssemblyQueueNameStorageOptions{Assembly = assembly});
        services.TryAddSingleton<IServiceBusClient, RabbitMqServiceBusClient>();
        // A default ConnectionFactory is used only if no IConnectionFactory was registered
        // earlier; register a configured one before this call.
        services.TryAddSingleton<IConnectionFactory, ConnectionFactory>();
        services.TryAddSingleton<IQueueNameStorage, AssemblyQueueNameStorage>();
        services.TryAddSingleton<IQueueExistsValidator, QueueExistsValidator>();

        return services;
    }

    /// <summary>
    /// Добавляет middleware для валидации очередей
    /// </summary>
    /// <param name="webHost"/>
    [UsedImplicitly]
    [NotNull]
    public static IWebHost ApplyQueueValidation([NotNull] this IWebHost webHost)
    {
        using var scope = webHost.Services.CreateScope();
        
        // Blocks until every queue is checked; a missing queue surfaces as a ValidationException
        // thrown from here.
        scope.ServiceProvider
            .GetRequiredService<IQueueExistsValidator>()
            .ValidateAsync()
            .GetAwaiter()
            .GetResult();
        
        return webHost;
    }
}
