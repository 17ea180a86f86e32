using JetBrains.Annotations;

namespace Norrador.Core.Queue.Validator.Infrastructure;

/// <summary>
/// Клиент для управления очередями сервис-шины
/// </summary>
public interface IServiceBusClient
{
    /// <summary>
    /// Проверяет очередь
    /// </summary>
    /// <param name="queueName">Имя очереди</param>
    /// <param name="token"/>
    [MustUseReturnValue("Результат необходимо проверить на то, есть ли очередь или нет")]
    Task<bool> QueueExistsAsync([NotNull] string queueName, CancellationToken token = default);
}
