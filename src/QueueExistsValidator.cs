/*
 * Checks that every queue name from IQueueNameStorage exists on the bus via IServiceBusClient,
 * collecting a ValidationFailure for each missing queue. It returns true when none are missing;
 * otherwise it logs the failures and throws a FluentValidation ValidationException, so it never
 * returns false.
 */
using FluentValidation;
using FluentValidation.Results;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using Norrador.Core.Extensions.EnumerableExtensions;
using Norrador.Core.Queue.Validator.Infrastructure;

namespace Norrador.Core.Queue.Validator;

/// <inheritdoc />
[UsedImplicitly]
public class QueueExistsValidator : IQueueExistsValidator
{
    private readonly IQueueNameStorage _queueNameStorage;
    private readonly ILogger _logger;
    private readonly IServiceBusClient _serviceBusClient;

    /// <inheritdoc cref="QueueExistsValidator" />
    public QueueExistsValidator(IQueueNameStorage queueNameStorage,
        ILogger<QueueExistsValidator> logger, 
        IServiceBusClient serviceBusClient)
    {
        _queueNameStorage = queueNameStorage;
        _logger = logger;
        _serviceBusClient = serviceBusClient;
    }

    /// <inheritdoc />
    public async Task<bool> ValidateAsync(CancellationToken token = default)
    {
        // Materialized once so the reflection scan is not repeated for Count and for the checks.
        var queueNames = _queueNameStorage.GetQueueNames().ToList();
        var notExistsQueues = new List<ValidationFailure>(queueNames.Count);

        // Each check appends to the shared failure list, which is read only after all checks are
        // awaited.
        await queueNames
            .Select(queue => QueueExistsAsync(queue, notExistsQueues, token))
            .WhenAllAsync();

        // Also taken when no queue names were found.
        if (!notExistsQueues.Any())
        {
            if (_logger.IsEnabled(LogLevel.Information))
                _logger.LogInformation("Проверка существующих очередей УСПЕШНО ЗАВЕРШЕНА!");
            
            return true;
        }

        // With queues a and b where only b is missing, the exception carries one failure whose
        // property name is b.
        var exception = new ValidationException(notExistsQueues);
        if (_logger.IsEnabled(LogLevel.Critical))
        {
            _logger.LogCritical(exception, 
                "{NotExistsQueues}", 
                string.Join(Environment.NewLine, notExistsQueues));
        }
        throw exception;
    }

    private async Task QueueExistsAsync(string queue, 
        ICollection<ValidationFailure> notExistsQueues, 
        CancellationToken token)
    {
        var queueExists = await _serviceBusClient.QueueExistsAsync(queue, token)
            .ConfigureAwait(false);
        
        // Cancellation is checked only after the broker answers, so a cancelled token still lets
        // the lookup run.
        token.ThrowIfCancellationRequested();
        
        if (!queueExists)
            notExistsQueues.Add(new ValidationFailure(queue, $"Очередь '{queue}' не существует"));
    }
}
