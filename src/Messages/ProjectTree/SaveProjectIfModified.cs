/*
 * SaveAction receives the tree's modified flag; CreateProjectService uses that flag to choose
 * between saving then resetting and resetting directly.
 */
namespace Application.Messages.ProjectTree;

public sealed class SaveProjectIfModified
{
    public Func<bool, Task> SaveAction { get; }

    internal SaveProjectIfModified(Func<bool, Task> saveAction) { SaveAction = saveAction; }
}
