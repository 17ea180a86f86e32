using JetBrains.Annotations;

namespace Norrador.Core.Queue.Validator;

/// <summary>
/// Валидатор очередей
/// </summary>
public interface IQueueExistsValidator
{
    /// <summary>
    /// Проверяет наличие очередей, которые необходимы для работы приложения
    /// </summary>
    /// <param name="token"/>
    /// <returns>true - если очереди есть, в противном случае - <see cref="Task.FromException{TResult}"/></returns>
    [MustUseReturnValue]
    Task<bool> ValidateAsync(CancellationToken token = default);
}
