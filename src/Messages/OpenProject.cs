/*
 * Request to open a project file; MainPresenter is passed along as the presenter agent to use.
 */
using AgentModel.Contract;

namespace Application.Messages;

public sealed class OpenProject
{
    public string ProjectFileName { get; }
    public IAgent MainPresenter { get; }

    public OpenProject(string projectFileName, IAgent mainPresenter)
    {
        ProjectFileName = projectFileName;
        MainPresenter = mainPresenter;
    }
}
