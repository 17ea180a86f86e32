/*
 * Finds required queue names by reflection: every class in the configured assembly that carries
 * QueueNameAttribute contributes that attribute's QueueName.
 */
using System.Reflection;
using JetBrains.Annotations;
using Norrador.Core.Queue.Abstractions;

namespace Norrador.Core.Queue.Validator.Infrastructure;

/// <summary>
/// Хранилище имен очередей исходя из сборки
/// </summary>
[UsedImplicitly]
public class AssemblyQueueNameStorage : IQueueNameStorage
{
    #region Fields

    /// <summary>
    /// Read on each GetQueueNames call, so its Assembly must be set before the first call.
    /// </summary>
    private readonly AssemblyQueueNameStorageOptions _options;

    #endregion

    #region .ctor

    /// <inheritdoc cref="AssemblyQueueNameStorage" />
    public AssemblyQueueNameStorage([NotNull] AssemblyQueueNameStorageOptions options)
    {
        _options = options;
    }

    #endregion

    /// <inheritdoc />
    public IEnumerable<string> GetQueueNames() => GetQueuesNames(_options.Assembly);
    
    #region Help methods

    /// <summary>
    /// Lazy query: GetTypes reruns on every enumeration, and a name shared by several classes is
    /// yielded once per class.
    /// </summary>
    [MustUseReturnValue]
    [ItemNotNull]
    [NotNull]
    private static IEnumerable<string> GetQueuesNames([NotNull] Assembly assembly) => assembly
        .GetTypes()
        .Where(x => x.IsClass && HasQueueName(x))
        .Select(x => GetQueueNameAttribute(x).QueueName);

    private static bool HasQueueName([NotNull] MemberInfo x) => GetQueueNameAttribute(x) != null;

    /// <summary>
    /// The null-forgiving operator holds only because callers pass types already filtered by
    /// HasQueueName.
    /// </summary>
    [MustUseReturnValue]
    [NotNull]
    private static QueueNameAttribute GetQueueNameAttribute([NotNull] MemberInfo x)
        => (QueueNameAttribute)Attribute.GetCustomAttribute(x, typeof(QueueNameAttribute))!;

    #endregion
}
