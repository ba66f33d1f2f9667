/*
 * Immutable request handled by CreateProjectService. Its values pass unchanged into the save,
 * reset and CreateNewProjectCommand steps. MainPresenter receives the unsaved-tab confirmation and
 * the ResetProject message.
 */
using AgentModel.Contract;

namespace Application.Messages;
public class CreateProject
{
    public string ProjectFileName { get; }
    public string TargetUId { get; }

    public string TargetFileName { get; }

    public string ModificationName { get; }
    public IAgent MainPresenter { get; }

    public CreateProject(string projectFileName, string targetUId, string targetFileName, string modificationName, IAgent mainPresenter)
    {
        ProjectFileName = projectFileName;
        TargetUId = targetUId;
        TargetFileName = targetFileName;
        ModificationName = modificationName;
        MainPresenter = mainPresenter;
    }
}
