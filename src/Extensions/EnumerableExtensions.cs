using JetBrains.Annotations;

namespace Norrador.Core.Extensions.EnumerableExtensions;

/// <summary>
/// Контейнер расширений для перечислений
/// </summary>
public static class EnumerableExtensions
{
    /// <summary>
    /// Ожидает завершения всех задач
    /// </summary>
    [MustUseReturnValue]
    [NotNull]
    public static Task WhenAllAsync([NotNull] [ItemNotNull] this IEnumerable<Task> tasks) => Task.WhenAll(tasks);
}
