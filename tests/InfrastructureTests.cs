using Norrador.Core.Queue.Validator.Infrastructure;
using RabbitMQ.Client;
using RabbitMQ.Client.Exceptions;

namespace Norrador.Core.Queue.Validator.Tests;

public class InfrastructureTests
{
    [Fact]
    public void StorageGivesTheNamesOfMarkedClassesOnly()
    {
        var storage = new AssemblyQueueNameStorage(new AssemblyQueueNameStorageOptions { Assembly = typeof(Orders).Assembly });

        Assert.Equal(new[] { Orders.Name, Payments.Name }, storage.GetQueueNames().Order());
    }

    [Fact]
    public async Task ClientNeedsBothExchangeAndQueue()
    {
        var client = new RabbitMqServiceBusClient(new ConnectionFactory());
        string both = "client-test-both", exchangeOnly = "client-test-exchange-only", queueOnly = "client-test-queue-only";
        Broker.Declare(both);
        Broker.Declare(exchangeOnly, queue: false);
        Broker.Declare(queueOnly, exchange: false);
        try
        {
            Assert.True(await client.QueueExistsAsync(both));
            await Assert.ThrowsAsync<OperationInterruptedException>(() => client.QueueExistsAsync(exchangeOnly));
            await Assert.ThrowsAsync<OperationInterruptedException>(() => client.QueueExistsAsync(queueOnly));
        }
        finally
        {
            Broker.Delete(both);
            Broker.Delete(exchangeOnly);
            Broker.Delete(queueOnly);
        }
    }
}
