using System.Reflection;
using JetBrains.Annotations;

namespace Norrador.Core.Queue.Validator.Infrastructure;

/// <summary>
/// Конфигурация <see cref="AssemblyQueueNameStorage"/>
/// </summary>
public class AssemblyQueueNameStorageOptions
{
    /// <summary>
    /// Сборка, в которой будет искать очереди
    /// </summary>
    [NotNull]
    public Assembly Assembly { get; set; } = null!;
}
