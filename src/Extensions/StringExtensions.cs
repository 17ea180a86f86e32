using JetBrains.Annotations;

namespace Norrador.Core.Extensions.StringExtensions;

/// <summary>
/// Контейнер расширений для строк
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Проверяет, что строка не пустая и состоит не только из пробелов
    /// </summary>
    [Pure]
    public static bool IsNotNullOrWhiteSpace([CanBeNull] this string? value) => !string.IsNullOrWhiteSpace(value);
}
