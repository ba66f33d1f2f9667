/*
 * Gets the application ready to close by saving unsaved work first and then invoking the
 * ReadyToClose callback of the CloseApplication message. Handle fetches unsaved tabs from the
 * document dock. If there are any, the unsaved-tabs manager saves them with confirmation toward
 * the Sender of the message and then continues with SaveProjectIfModified. That method saves the
 * project only if the tree reports it modified. The callback runs either immediately or after the
 * save reply arrives.
 */
using AgentModel;
using AgentModel.Contract;
using Application.Messages;
using Application.Messages.ProjectTree;
using MessageBus;
using System.Threading.Tasks;
using ProjectTree.Messages.CommandResults;
using ProjectTree.Messages.Commands;
using FunctionalProgramming;

namespace Application;

public class CloseMainViewService : BaseAgent
{
  private readonly IReplyAgent _documentDock;
  private readonly IAgent _unsavedTabsManager;
  private readonly IAgent _projectTreePresenter;
  private readonly IReturnAddress _returnAddress;
  private readonly IMessageBus _messageBus;

  public CloseMainViewService(IAgent<Exception> errorHandler,
    [InjectAgent(InjectingAgentType.CustomDocumentDock)] IReplyAgent documentDock,
    [InjectAgent(InjectingAgentType.ProjectTreePresenter)] IAgent projectTreePresenter,
    [InjectAgent(InjectingAgentType.UnsavedTabsManager)] IAgent unsavedTabsManager,
    IReturnAddress returnAddress,
    IMessageBus messageBus)
    : base(errorHandler, default, default, false)
  {

    _documentDock = documentDock;
    _unsavedTabsManager = unsavedTabsManager;
    _returnAddress = returnAddress;
    _messageBus = messageBus;
    _projectTreePresenter = projectTreePresenter;

    RegisterHandler<CloseApplication>(Handle);
  }

  private Task Handle(CloseApplication c)
  {
    return _documentDock.Ask<FList<TabData>>(new DocumentDock.GetAllUnsavedTabs())
      .AsOption()
      .Match(
        unsavedTabs =>
        {
          // With no unsaved tabs, no confirmation is requested and the project check runs
          // directly. A missing dock reply throws InvalidOperationException.
          if (unsavedTabs.IsEmpty)
            return SaveProjectIfModified(c.ReadyToClose);
          
          return _unsavedTabsManager.Send(new SaveUnsavedTabsWithConfirmation(unsavedTabs,
            c.Sender,
            () => SaveProjectIfModified(c.ReadyToClose)));
        },
        () => throw new InvalidOperationException());
  }

  private Task SaveProjectIfModified(Func<Task> readyToClose)
  {
    return _projectTreePresenter.Send(new SaveProjectIfModified(isModified =>
    {
      if (!isModified)
        return readyToClose();

      return _messageBus.Send(new SaveProjectCommand(
          _returnAddress.CreateHeader<SaveProjectResult>(
            _returnAddress.CreateSingleMessageChannel<SaveProjectResult>(async _ =>
            {
              await _projectTreePresenter.Send(new MarkAsSaved());
              await readyToClose();
            }))));
    }));
  }
}
