using JetBrains.Annotations;

namespace Norrador.Core.Queue.Abstractions;

/// <summary>
/// Имя очереди, которая необходима для работы приложения
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class QueueNameAttribute : Attribute
{
    /// <inheritdoc cref="QueueNameAttribute" />
    public QueueNameAttribute([NotNull] string queueName)
    {
        QueueName = queueName;
    }

    /// <summary>
    /// Имя очереди
    /// </summary>
    [NotNull]
    public string QueueName { get; }
}
