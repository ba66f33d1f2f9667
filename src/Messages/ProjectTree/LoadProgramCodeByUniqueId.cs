/*
 * Project tree request for program code by Guid; only this assembly can call the constructor.
 */
namespace Application.Messages.ProjectTree;

public sealed class LoadProgramCodeByUniqueId
{
    internal LoadProgramCodeByUniqueId(Guid uniqueId)
    {
        UniqueId = uniqueId;
    }

    public Guid UniqueId { get; }
}
