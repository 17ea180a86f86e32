/*
 * Tests two infrastructure pieces directly. The name storage scans this test assembly. The broker
 * client checks real exchanges and queues on the local broker. A recording proxy wraps the
 * connection factory so the test can later check the state of every connection the client opened.
 */
using System.Reflection;
using Norrador.Core.Queue.Validator.Infrastructure;
using RabbitMQ.Client;

namespace Norrador.Core.Queue.Validator.Tests;

public class InfrastructureTests
{
    [Fact]
    public void StorageGivesTheNamesOfMarkedClassesOnly()
    {
        var storage = new AssemblyQueueNameStorage(new AssemblyQueueNameStorageOptions { Assembly = typeof(Orders).Assembly });

        // Order() sorts the scanned names, so scan order does not matter. The expected pair leaves
        // out every unmarked class.
        Assert.Equal(new[] { Orders.Name, Payments.Name }, storage.GetQueueNames().Order());
    }

    [Fact]
    public async Task ClientNeedsBothExchangeAndQueue()
    {
        // Every call on this IConnectionFactory is routed through RecordingFactory.Invoke.
        var factory = DispatchProxy.Create<IConnectionFactory, RecordingFactory>();
        var client = new RabbitMqServiceBusClient(factory);
        string both = "client-test-both", exchangeOnly = "client-test-exchange-only", queueOnly = "client-test-queue-only";
        Broker.Declare(both);
        Broker.Declare(exchangeOnly, queue: false);
        Broker.Declare(queueOnly, exchange: false);
        try
        {
            Assert.True(await client.QueueExistsAsync(both));
            // A name backed by only an exchange, or only a queue, must count as absent.
            Assert.False(await client.QueueExistsAsync(exchangeOnly));
            Assert.False(await client.QueueExistsAsync(queueOnly));
            // Each check closes the connection it opened.
            Assert.Equal([false, false, false], ((RecordingFactory)factory).Connections.Select(connection => connection.IsOpen));
        }
        finally
        {
            // Runs even when an assertion fails, so no names are left on the broker.
            Broker.Delete(both);
            Broker.Delete(exchangeOnly);
            Broker.Delete(queueOnly);
        }
    }

    /// <summary>A default ConnectionFactory that keeps every connection it makes.</summary>
    public class RecordingFactory : DispatchProxy
    {
        private readonly ConnectionFactory _factory = new();
        public List<IConnection> Connections { get; } = [];

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            // Forwards the call to a real ConnectionFactory and keeps any connection it returns,
            // so IsOpen can be read afterwards.
            var result = method!.Invoke(_factory, args);
            if (result is IConnection connection) Connections.Add(connection);
            return result;
        }
    }
}
