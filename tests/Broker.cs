/*
 * Test fixtures. Two marked classes keep their queue names in constants, so the attribute argument
 * and the tests share one string. A broker helper declares or deletes a fanout exchange and a
 * queue under a single name.
 */
using Norrador.Core.Queue.Abstractions;
using RabbitMQ.Client;

namespace Norrador.Core.Queue.Validator.Tests;

[QueueName(Name)]
public class Orders
{
    public const string Name = "norrador-test-orders";
}

[QueueName(Name)]
public class Payments
{
    public const string Name = "norrador-test-payments";
}

/// <summary>
/// Declares and deletes exchanges and queues on the local broker (localhost:5672, guest/guest).
/// </summary>
public static class Broker
{
    /// <summary>
    /// Opens a new connection and channel for each call and disposes both when the action returns.
    /// </summary>
    private static void Run(Action<IModel> action)
    {
        using var connection = new ConnectionFactory().CreateConnection();
        using var channel = connection.CreateModel();
        action(channel);
    }

    public static void Declare(string name, bool exchange = true, bool queue = true) => Run(channel =>
    {
        if (exchange) channel.ExchangeDeclare(name, ExchangeType.Fanout);
        // Declared non-durable, non-exclusive and not auto-delete, so the queue stays until Delete
        // removes it.
        if (queue) channel.QueueDeclare(name, false, false, false);
    });

    public static void Delete(string name) => Run(channel =>
    {
        channel.ExchangeDelete(name);
        channel.QueueDelete(name);
    });
}
