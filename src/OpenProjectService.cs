/*
 * Opens a project file after unsaved work has been dealt with. Handle collects unsaved tabs and,
 * if there are any, has the unsaved-tabs manager save them with confirmation toward the main
 * presenter before continuing. SaveProjectFile then saves the project if the tree reports it
 * modified. ResetProject stops device polling, closes all documents and resets the main presenter
 * and the project tree. Both resets share a trigger that carries the file-opening action.
 */
using AgentModel;
using AgentModel.Contract;
using Application.Messages;
using Application.Messages.ProjectTree;
using FunctionalProgramming;
using MessageBus;
using System.Threading.Tasks;
using DeviceCommunication.Messages.Commands;
using ProjectTree.Messages.CommandResults;
using ProjectTree.Messages.Commands;
using static FunctionalProgramming.Prelude;

namespace Application;

internal class OpenProjectService : BaseAgent<OpenProject>
{
  
  private readonly IMessageBus _messageBus;
  private readonly IReplyAgent _documentDock;
  private readonly IAgent _unsavedTabsManager;
  private readonly IAgent _projectTreePresenter;
  private readonly IReturnAddress _returnAddress;

  public OpenProjectService(IAgent<Exception> errorHandler,
    IMessageBus messageBus,
    IReplyAgent documentDock,
    [InjectAgent(InjectingAgentType.UnsavedTabsManager)] IAgent unsavedTabsManager,
    [InjectAgent(InjectingAgentType.ProjectTreePresenter)] IAgent projectTreePresenter,
    IReturnAddress returnAddress)
    : base(errorHandler, default, default, false)
  {

    _messageBus = messageBus;
    _documentDock = documentDock;
    _unsavedTabsManager = unsavedTabsManager;
    _projectTreePresenter = projectTreePresenter;
    _returnAddress = returnAddress;

    RegisterHandler<OpenProject>(Handle);
  }

  private Task Handle(OpenProject c)
  {
    return _documentDock.Ask<FList<TabData>>(new DocumentDock.GetAllUnsavedTabs())
      .AsOption()
      .Match(
        tabs =>
          tabs.IsEmpty
            ? SaveProjectFile(c.ProjectFileName, c.MainPresenter)
            : _unsavedTabsManager.Send(new SaveUnsavedTabsWithConfirmation(tabs,
                c.MainPresenter,
                () => SaveProjectFile(c.ProjectFileName, c.MainPresenter))),
        () => throw new InvalidOperationException());
  }

  /// <summary>
  /// projectFileName may be null and is passed unchanged to the final OpenProjectFromFileCommand.
  /// The reset follows directly when the project is unmodified, and after the save reply otherwise.
  /// </summary>
  private Task SaveProjectFile(string? projectFileName, IAgent mainPresenter)
  {
    return _projectTreePresenter.Send(new SaveProjectIfModified(
      isModified =>
      {
        if (!isModified)
          return ResetProject(projectFileName, mainPresenter);
        
        return _messageBus.Send(new SaveProjectCommand(_returnAddress.CreateHeader<SaveProjectResult>(
            _returnAddress.CreateSingleMessageChannel<SaveProjectResult>(_ =>
              ResetProject(projectFileName, mainPresenter)))));
      }));
  }
  
  private Task ResetProject(string? projectFileName, IAgent mainPresenter)
  {
    // SelectMany chains these steps, so documents are closed only after the polling-stop task
    // completes, and the reset begins only after the close completes.
    return _messageBus.Send(new StopDevicePollingCommand())
      .SelectMany(() => _documentDock.Send(CloseAllDocuments.Instance))
      .SelectMany(() =>
      {
        // The count of 2 equals the number of agents given trigger.Signal, which are the main
        // presenter and the tree.
        return Some(Trigger.CreateByCount(2,
          OpenProjectFromFile(projectFileName)))
          .Tap(trigger => mainPresenter.Send(new MainPresenter.ResetProject(trigger.Signal)))
          .Tap(trigger => _projectTreePresenter.Send(new ResetTree(trigger.Signal)));
      });
  }

  /// <summary>
  /// Returns a deferred action, so the open command is sent only when the trigger calls it, not
  /// when ResetProject builds it.
  /// </summary>
  private Func<Task> OpenProjectFromFile(string? projectFileName) =>
    () => _messageBus.Send(new OpenProjectFromFileCommand(projectFileName));
}
