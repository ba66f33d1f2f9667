namespace Application.Messages.ProjectTree;

/// <summary>
/// Сброс дерева
/// </summary>
public class ResetTree
{
    /// <summary>
    /// Действие, которое выполняется при успехе операции.
    /// </summary>
    public Func<Task> OnReset { get; }


    public ResetTree(Func<Task> onReset) { OnReset = onReset; }
}
