using AgentModel;
using AgentModel.Contract;
using Application.Messages;
using Application.Messages.Headers;
using Application.Messages.MainPresenter;
using Application.Properties;
using FunctionalProgramming;
using MessageBus;
using PluginsBridge.Messages.Commands;

namespace Application;

/// <summary>
/// Saves unsaved document tabs, at once or after asking the user through the main presenter, and
/// then runs the continuation that the request carries.
/// </summary>
internal class UnsavedTabsManager : BaseAgent
{
  private readonly IMessageBus _messageBus;

  public UnsavedTabsManager(IAgent<Exception> errorHandler, IMessageBus messageBus)
    : base(errorHandler, default, default, false)
  {
    _messageBus = messageBus;

    RegisterHandler<SaveUnsavedTabs>(Handle);
    RegisterHandler<SaveUnsavedTabsWithConfirmation>(Handle);
    RegisterHandler<ShowMessageViewResult<ProjectPreviousSavingHeader>>(Handle);
  }

  private async Task Handle(SaveUnsavedTabs command)
  {
    await SaveTabs(command.UnsavedTabs);
    if (command.OnSaved != null)
      await command.OnSaved();
  }

  /// <summary>
  /// The question is sent with this manager as its sender, so the answer comes back here.
  /// </summary>
  private Task Handle(SaveUnsavedTabsWithConfirmation command)
  {
    return command.MainPresenter.Send(new ShowMessageView<ProjectPreviousSavingHeader>(
      new ProjectPreviousSavingHeader(command.UnsavedTabs, command.OnSaved),
      Resources.SaveFilesMessageBoxMessage,
      this));
  }

  /// <summary>
  /// Yes saves the tabs and goes on, no goes on without saving, cancel ends the request here.
  /// </summary>
  private async Task Handle(ShowMessageViewResult<ProjectPreviousSavingHeader> answer)
  {
    if (answer.Result is null)
      return;

    if (answer.Result.Value)
      await SaveTabs(answer.Header.UnsavedTabs);
    await answer.Header.OnSaved();
  }

  private Task SaveTabs(FList<TabData> unsavedTabs)
  {
    return unsavedTabs.ForEach(unsavedTab =>
      _messageBus.Send(new SaveComponentCommand(unsavedTab.UniqueId, unsavedTab.PluginUrn)));
  }
}
