using JetBrains.Annotations;

namespace Norrador.Core.Queue.Validator.Infrastructure;

/// <summary>
/// Хранилище имен очередей
/// </summary>
public interface IQueueNameStorage
{
    /// <summary>
    /// Предоставляет необходимый список очередей, которые должны существовать
    /// </summary>
    [MustUseReturnValue]
    [ItemNotNull]
    [NotNull]
    IEnumerable<string> GetQueueNames();
}
