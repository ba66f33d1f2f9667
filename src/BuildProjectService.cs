/*
 * Runs a build only after pending edits are saved. Handle asks the document dock for unsaved tabs.
 * If there are any, it hands them to the unsaved-tabs manager with SaveProjectIfModified as the
 * continuation; if there are none, it calls that method directly. SaveProjectIfModified asks the
 * project tree whether the project changed. An unchanged project is built at once, and a changed
 * one is saved first and built when the save result arrives.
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

public class BuildProjectService : BaseAgent<BuildProject>
{
  
  private readonly IMessageBus _messageBus;
  private readonly IReplyAgent _documentDock;
  private readonly IAgent _unsavedTabsManager;
  private readonly IReturnAddress _returnAddress;
  private readonly IAgent _projectTreePresenter;

  public BuildProjectService(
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

    RegisterHandler<BuildProject>(Handle);
  }

  /// <summary>
  /// A missing dock reply raises InvalidOperationException. An empty tab list is filtered out by
  /// Where, so GetOrElse goes straight to the project check.
  /// </summary>
  private Task Handle(BuildProject command)
  {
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
          return _messageBus.Send(new BuildProjectCommand());

        // The content of the save result is ignored. Any reply on this one-shot channel marks the
        // tree saved and starts the build at the same time.
        return _returnAddress.CreateHeader<SaveProjectResult>(
            _returnAddress.CreateSingleMessageChannel<SaveProjectResult>(_ =>
              Task.WhenAll(_projectTreePresenter.Send(new MarkAsSaved()),
                _messageBus.Send(new BuildProjectCommand()))))
          .Some()
          .Tap(header => _messageBus.Send(new SaveProjectCommand(header)));
      }));
  }

}
