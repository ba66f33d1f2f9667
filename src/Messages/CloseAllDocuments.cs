/*
 * Singleton message; the private constructor forces use of the lazily created, thread-safe
 * Instance.
 */
namespace Application.Messages;

public sealed class CloseAllDocuments
{
    private CloseAllDocuments() { }

    public static CloseAllDocuments Instance => _lazy.Value;

    private static readonly Lazy<CloseAllDocuments> _lazy = new(
        () => new CloseAllDocuments()
        , isThreadSafe: true);
}
