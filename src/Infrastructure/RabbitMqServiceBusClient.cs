using JetBrains.Annotations;
using RabbitMQ.Client;
using RabbitMQ.Client.Exceptions;
using Norrador.Core.Extensions.StringExtensions;

namespace Norrador.Core.Queue.Validator.Infrastructure;

/// <inheritdoc />
[UsedImplicitly]
public class RabbitMqServiceBusClient : IServiceBusClient
{
    private readonly IConnectionFactory _connectionFactory;
    
    /// <inheritdoc cref="RabbitMqServiceBusClient" />
    public RabbitMqServiceBusClient(IConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <inheritdoc />
    [MustUseReturnValue("Результат необходимо проверить на то, есть ли очередь или нет")]
    public Task<bool> QueueExistsAsync(string queueName, CancellationToken token = default)
    {
        using var connection = _connectionFactory.CreateConnection();
        using var channel = connection.CreateModel();
        
        // Both an exchange and a queue with this same name must exist. Passive declares only check
        // and never create; the broker answers a missing one with NOT_FOUND. The work is
        // synchronous and the token is not used, so the returned task is already completed.
        try
        {
            channel.ExchangeDeclarePassive(queueName);

            var result = channel.QueueDeclarePassive(queueName).QueueName;

            // Existence means the broker returned a non-blank queue name.
            return Task.FromResult(result.IsNotNullOrWhiteSpace());
        }
        catch (OperationInterruptedException e) when (e.ShutdownReason?.ReplyCode == Constants.NotFound)
        {
            return Task.FromResult(false);
        }
    }
}
