/*
 * Writes the project to the device only after pending edits are saved. Handle asks the document
 * dock for unsaved tabs. A non-empty list goes to the unsaved-tabs manager with
 * SaveProjectIfModified as the continuation; otherwise that method runs directly. If the tree
 * reports no modification, WriteProjectToDeviceCommand is sent at once. Otherwise a
 * SaveProjectCommand is sent first, carrying a header that routes its result back to a one-shot
 * channel.
 */
using AgentModel;
using AgentModel.Contract;
using Application.Messages;
using Application.Messages.ProjectTree;
using FunctionalProgramming;
using MessageBus;
using MessageBus.MessageHeaders;
using System.Threading.Tasks;
using ProjectTree.Messages.CommandResults;
using ProjectTree.Messages.Commands;

namespace Application;

public class WriteProjectToDeviceService : BaseAgent<WriteProjectToDevice>
{
  
  private readonly IMessageBus _messageBus;
  private readonly IReplyAgent _documentDock;
  private readonly IAgent _unsavedTabsManager;
  private readonly IReturnAddress _returnAddress;
  private readonly IAgent _projectTreePresenter;

  public WriteProjectToDeviceService(
    IAgent<Exception> errorHandler,
    IMessageBus messageBus,
    [InjectAgent(InjectingAgentType.CustomDocumentDock)] IReplyAgent documentDock,
    [InjectAgent(InjectingAgentType.UnsavedTabsManager)] IAgent unsavedTabsManager,
    IReturnAddress returnAddress,
    [InjectAgent(InjectingAgentType.ProjectTreePresenter)] IAgent projectTreePresenter)
    : base(errorHandler, default, default, false)
  {
    _messageBus = messageBus;
    _documentDock = documentDock;
    _unsavedTabsManager = unsavedTabsManager;
    _returnAddress = returnAddress;
    _projectTreePresenter = projectTreePresenter;

    RegisterHandler<WriteProjectToDevice>(Handle);
  }

  private Task Handle(WriteProjectToDevice command)
  {
    // OrElse throws InvalidOperationException when the dock gives no reply. Where turns an empty
    // list into None, so GetOrElse falls back to the project check.
    return _documentDock
      .Ask<FList<TabData>>(new DocumentDock.GetAllUnsavedTabs())
      .AsOption()
      .OrElse(() => throw new InvalidOperationException())
      .Where(unsavedTabs => !unsavedTabs.IsEmpty)
      .Map(unsavedTabs => _unsavedTabsManager
        .Send(new SaveUnsavedTabs(
          unsavedTabs,
          SaveProjectIfModified)))
      .GetOrElse(SaveProjectIfModified);
  }

  private Task SaveProjectIfModified()
  {
    return _projectTreePresenter.Send(new SaveProjectIfModified(
      isModified =>
      {
        if (!isModified)
          return _messageBus.Send(new WriteProjectToDeviceCommand());

        // The header is wrapped in Some so that Tap can send the save command. When any result
        // arrives, marking the tree saved and writing to the device start together.
        return _returnAddress.CreateHeader<SaveProjectResult>(
            _returnAddress.CreateSingleMessageChannel<SaveProjectResult>(_ =>
              Task.WhenAll(_projectTreePresenter.Send(new MarkAsSaved()),
                _messageBus.Send(new WriteProjectToDeviceCommand()))))
          .Some()
          .Tap(header => _messageBus.Send(new SaveProjectCommand(header)));
      }));
  }

}
