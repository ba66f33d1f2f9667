/*
 * Handles a CreateProject request as a chain of agent messages, where each step continues inside
 * the previous step's callback or reply channel rather than by awaiting. It first asks the
 * document dock for unsaved tabs. If there are any, it gives them to the unsaved-tabs manager and
 * continues only through its onSaved callback. Next it asks the project tree presenter to save the
 * project if it is modified. Then it stops device polling, closes all documents and resets the
 * main presenter and the tree, both of which get the Signal of a trigger built with a count of 2.
 * The plugin reset hangs off that trigger, and only a successful plugin reset leads to the
 * creation-started event and CreateNewProjectCommand.
 */
using AgentModel;
using AgentModel.Contract;
using Application.Messages;
using Application.Messages.DocumentDock;
using Application.Messages.MainPresenter;
using Application.Messages.ProjectTree;
using DeviceCommunication.Messages.Commands;
using FunctionalProgramming;
using MessageBus;
using ProjectTree.Messages.Commands;
using ProjectTree.Messages.CommandResults;
using OwenAlta.Messages;
using OwenAlta.Messages.Events;
using PluginsBridge.Messages.Commands;
using PluginsBridge.Messages.CommandResults;
using static FunctionalProgramming.Prelude;

namespace Application;

internal class CreateProjectService : BaseAgent
{
    private readonly IMessageBus messageBus;
    /// <summary>
    /// Answers GetAllUnsavedTabs and receives CloseAllDocuments.
    /// </summary>
    private readonly IReplyAgent documentDock;
    private readonly IAgent unsavedTabsManager;
    private readonly IAgent projectTreePresenter;
    /// <summary>
    /// Builds reply headers with single-message channels, so a SaveProjectResult or
    /// ResetPluginResult reply runs the continuation lambda attached to it.
    /// </summary>
    private readonly IReturnAddress returnAddress;

    public CreateProjectService(
        IAgent<Exception> errorHandler,
        IAgent<LogMessage> logger,
        IMessageBus messageBus,
        [InjectAgent(InjectingAgentType.CustomDocumentDock)] IReplyAgent documentDock,
        [InjectAgent(InjectingAgentType.UnsavedTabsManager)] IAgent unsavedTabsManager,
        [InjectAgent(InjectingAgentType.ProjectTreePresenter)] IAgent projectTreePresenter,
        IReturnAddress returnAddress)
        : base(errorHandler, logger, taskScheduler: null, false)
    {
        this.messageBus = messageBus;
        this.documentDock = documentDock;
        this.unsavedTabsManager = unsavedTabsManager;
        this.projectTreePresenter = projectTreePresenter;
        this.returnAddress = returnAddress;
        // CreateProject is the only registered message; every other method here runs as a
        // continuation started from Handle.
        RegisterHandler<CreateProject>(Handle);
    }

    /// <summary>
    /// If the Ask result cannot be turned into a value, OrElse throws InvalidOperationException
    /// instead of skipping the unsaved-tab check. Where filters an empty list to none, so the none
    /// branch saves the project file at once. A non-empty list goes to the unsaved-tabs manager,
    /// which carries the same SaveProjectFile call as onSaved. Both branches pass identical values
    /// taken from the command.
    /// </summary>
    private Task Handle(CreateProject c)
        => documentDock
            .Ask<FList<TabData>>(new GetAllUnsavedTabs())
            .AsOption()
            .OrElse(() => throw new InvalidOperationException())
            .Where(unsavedTabs => !unsavedTabs.IsEmpty)
            .Match(
                unsavedTabs => unsavedTabsManager.Send(new SaveUnsavedTabsWithConfirmation(unsavedTabs,
                    c.MainPresenter,
                    onSaved: () =>
                        SaveProjectFile(c.TargetUId, c.TargetFileName, c.ProjectFileName, c.ModificationName, c.MainPresenter)
                )),
                () =>  SaveProjectFile(c.TargetUId, c.TargetFileName, c.ProjectFileName, c.ModificationName, c.MainPresenter)
                );

    /// <summary>
    /// The tree presenter calls back with its modified flag. If it is true, a SaveProjectCommand is
    /// sent and ResetProject runs only when the SaveProjectResult reply arrives; the reply's
    /// content is ignored. If it is false, ResetProject runs at once without touching the bus.
    /// </summary>
    private Task SaveProjectFile(
        string deviceTargetUniqueId,
        string targetFileName,
        string projectFileName,
        string modificationName,
        IAgent mainPresenter)
        =>
            projectTreePresenter.Send(
                new SaveProjectIfModified(
                    isModified => 
                        Some().AsTask()
                        .IfElse(_ => isModified,
                        c =>
                            messageBus.Send(new SaveProjectCommand(
                            returnAddress.CreateHeader<SaveProjectResult>(
                                returnAddress.CreateSingleMessageChannel<SaveProjectResult>(
                                    _ => ResetProject(deviceTargetUniqueId, targetFileName, projectFileName, modificationName, mainPresenter))))),
                        _ => ResetProject(deviceTargetUniqueId, targetFileName, projectFileName, modificationName, mainPresenter))
                )
            );

    /// <summary>
    /// SelectMany keeps the steps strictly ordered: polling stops first, then documents close, and
    /// only then is the trigger built and its Signal handed out.
    /// </summary>
    private Task ResetProject(
        string deviceTargetUniqueId,
        string targetFileName,
        string projectFileName,
        string modificationName,
        IAgent mainPresenter)
        => messageBus.Send(new StopDevicePollingCommand())
            .SelectMany(() => documentDock.Send(CloseAllDocuments.Instance))
            .SelectMany(() =>
            {
                // Inside the new expressions, ResetProject and ResetTree are the message classes,
                // not this method. Each gets trigger.Signal as its OnReset callback.
                return Some(
                        Trigger.CreateByCount(
                            2,
                            ResetPlugins(deviceTargetUniqueId, targetFileName, projectFileName, modificationName)))
                    .Tap(trigger => mainPresenter.Send(new ResetProject(trigger.Signal)))
                    .Tap(trigger => projectTreePresenter.Send(new ResetTree(trigger.Signal)));
            });

    /// <summary>
    /// Returns a deferred action instead of sending, so the plugin reset starts only when the
    /// trigger invokes it. A ResetPluginResult with IsFailure is filtered out, and creation stops
    /// there without any report from this method.
    /// </summary>
    private Func<Task> ResetPlugins(
        string deviceTargetUniqueId,
        string targetFileName,
        string projectFileName,
        string modificationName)
        => () => messageBus.Send(new ResetPluginsCommand(
                returnAddress.CreateHeader<ResetPluginResult>(
                    returnAddress.CreateSingleMessageChannel<ResetPluginResult>(result =>
                    Some(result)
                                .Where(r => !r.IsFailure)
                                .Tap(_ => ContinueProjectCreating(deviceTargetUniqueId, targetFileName, projectFileName, modificationName))))));

    /// <summary>
    /// The started event, with a one-element DeviceTarget list, is sent before
    /// CreateNewProjectCommand. The command carries the same file names and unique id, plus the
    /// modification name.
    /// </summary>
    private Task ContinueProjectCreating(
        string deviceTargetUniqueId,
        string targetFileName,
        string projectFileName,
        string modificationName)
        => messageBus.Send(new ProjectCreationStartedEvent([new DeviceTarget(targetFileName, deviceTargetUniqueId)], projectFileName))
            .SelectMany(() => messageBus.Send(new CreateNewProjectCommand(targetFileName, deviceTargetUniqueId, projectFileName, modificationName)));
};
