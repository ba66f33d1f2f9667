/*
 * Saves the project on request without prompting. A SaveComponentCommand is sent for each unsaved
 * tab, and then the project file is saved if the tree reports it modified. The SaveProject message
 * carries no data. When the save reply arrives, the tree is marked saved and nothing further
 * follows, unlike the close, open, build and write services.
 */
using AgentModel;
using AgentModel.Contract;
using Application.Messages;
using Application.Messages.ProjectTree;
using FunctionalProgramming;
using MessageBus;
using MessageBus.MessageHeaders;
using System.Threading.Tasks;
using PluginsBridge.Messages.Commands;
using PluginsBridge.Messages.CommandResults;
using ProjectTree.Messages.CommandResults;
using ProjectTree.Messages.Commands;

namespace Application;

/// <summary>
/// Marker message with no fields; its type alone selects the handler registered in
/// SaveProjectService.
/// </summary>
public sealed class SaveProject
{
    
}

/// <summary>
/// Handles SaveProject by saving plugin tabs and then the project file; like the other services,
/// it waits for the tabs before saving the project.
/// </summary>
internal class SaveProjectService : BaseAgent<SaveProject>
{
  private readonly IReplyAgent _documentDock;
  private readonly IMessageBus _messageBus;
  private readonly IAgent _projectTreePresenter;
  private readonly IReturnAddress _returnAddress;

  public SaveProjectService(IAgent<Exception> errorHandler,
    [InjectAgent(InjectingAgentType.CustomDocumentDock)] IReplyAgent documentDock,
    [InjectAgent(InjectingAgentType.ProjectTreePresenter)] IAgent projectTreePresenter,
    IMessageBus messageBus,
    IReturnAddress returnAddress)
    : base(errorHandler, default, default, false)
  {
    _documentDock = documentDock;
    _messageBus = messageBus;
    _returnAddress = returnAddress;
    _projectTreePresenter = projectTreePresenter;
    RegisterHandler<SaveProject>(Handle);
  }

  private async Task Handle(SaveProject command)
  {
    // The project is saved only once every tab has been saved, so that it holds their changes.
    await SavePluginTabs();
    await SaveProjectFile();
  }

  private Task SavePluginTabs()
  {
    // Each command carries the UniqueId and PluginUrn of its tab. An empty list sends nothing, and
    // a missing dock reply throws InvalidOperationException.
    return _documentDock
      .Ask<FList<TabData>>(new DocumentDock.GetAllUnsavedTabs())
      .AsOption()
      .Match(
        unsavedTabs => unsavedTabs.ForEach(unsavedTab => _messageBus.Send(new SaveComponentCommand(unsavedTab.UniqueId, unsavedTab.PluginUrn))),
        () => throw new InvalidOperationException());
  }
  private Task SaveProjectFile()
  {
    // An unmodified project completes immediately without sending SaveProjectCommand. MarkAsSaved
    // is sent only from the one-shot reply channel.
    return _projectTreePresenter.Send(new SaveProjectIfModified(
      isModified =>
        isModified
          ? _messageBus.Send(new SaveProjectCommand(
              _returnAddress.CreateHeader<SaveProjectResult>(
                  _returnAddress.CreateSingleMessageChannel<SaveProjectResult>(_ =>
                    _projectTreePresenter.Send(new MarkAsSaved()))))) : Task.CompletedTask));
  }
}
