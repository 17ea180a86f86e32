/*
 * Tests the validator through dependency injection. One test runs against the real broker through
 * a full web host. Two tests use a stub IServiceBusClient that reports chosen names as absent. The
 * assertions expect each missing queue to produce one ValidationException error, named in
 * PropertyName.
 */
using FluentValidation;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Norrador.Core.Queue.Validator.Infrastructure;

namespace Norrador.Core.Queue.Validator.Tests;

public class QueueValidatorTests
{
    [Fact]
    public void StartUpPassesOnlyWhenEveryQueueExists()
    {
        using var host = WebHost.CreateDefaultBuilder()
            .ConfigureServices(services => services.AddQueueValidator<Orders>())
            .Configure(_ => { })
            .Build();
        Broker.Declare(Orders.Name);
        Broker.Declare(Payments.Name);
        try
        {
            // Expects ApplyQueueValidation to return the same host, which lets the example chain
            // Run after it.
            Assert.Same(host, host.ApplyQueueValidation());

            // Only Payments is removed, yet validation must fail, so registering with Orders has
            // to cover every marked class in its assembly.
            Broker.Delete(Payments.Name);
            Assert.Throws<ValidationException>(() => host.ApplyQueueValidation());
        }
        finally
        {
            Broker.Delete(Orders.Name);
            Broker.Delete(Payments.Name);
        }
    }

    [Fact]
    public async Task AbsentQueuesEndInOneFailureEach()
    {
        var validator = Validator<Orders>(new AbsentQueues(Payments.Name));

        var exception = await Assert.ThrowsAsync<ValidationException>(() => validator.ValidateAsync());

        Assert.Equal(Payments.Name, Assert.Single(exception.Errors).PropertyName);
    }

    [Fact]
    public async Task AssemblyWithoutQueuesIsValid()
    {
        Assert.True(await Validator<QueueExistsValidator>(new AbsentQueues()).ValidateAsync());
    }

    /// <summary>
    /// Builds a fresh container with logging and the given client, registers the validator for T,
    /// then resolves it.
    /// </summary>
    private static IQueueExistsValidator Validator<T>(IServiceBusClient client) => new ServiceCollection()
        .AddLogging()
        .AddSingleton(client)
        .AddQueueValidator<T>()
        .BuildServiceProvider()
        .GetRequiredService<IQueueExistsValidator>();

    /// <summary>
    /// A name exists unless it was passed in, so with no arguments every name exists.
    /// </summary>
    private class AbsentQueues(params string[] absent) : IServiceBusClient
    {
        public Task<bool> QueueExistsAsync(string queueName, CancellationToken token = default)
            => Task.FromResult(!absent.Contains(queueName));
    }
}
