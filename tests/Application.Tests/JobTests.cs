using AgentModel.Contract;
using Application.Messages;
using Application.Messages.Headers;
using Application.Messages.MainPresenter;
using FunctionalProgramming;
using Ninject;
using OwenAlta.Messages.Events;
using PluginsBridge.Messages.Commands;
using ProjectTree.Messages.Commands;
using UniformResourceName;

namespace Application.Tests;

public class JobTests
{
    /// <summary>
    /// The two tabs have distinct ids and plugin URNs, so a test can tell which tab each
    /// SaveComponentCommand carried.
    /// </summary>
    private static readonly TabData TabA = new(Guid.NewGuid(), new Urn("urn:test:st"), "A.st");
    private static readonly TabData TabB = new(Guid.NewGuid(), new Urn("urn:test:ld"), "B.ld");

    /// <summary>
    /// The chain of build and write, up to the save result; the command and MarkAsSaved follow it in
    /// either order.
    /// </summary>
    private static readonly string[] SavedBeforeCommand =
        ["GetAllUnsavedTabs", "SaveComponentCommand", "SaveProjectIfModified", "SaveProjectCommand", "SaveProjectResult"];

    [Fact]
    public async Task Build_SavesTabAndModifiedProjectBeforeBuilding()
    {
        var host = new Host { UnsavedTabs = FList.Of(TabA), IsModified = true };

        await host.Kernel.Get<IAgent<BuildProject>>().Send(new BuildProject());

        Assert.Equal(SavedBeforeCommand, host.Names[..5]);
        // Order() sorts the last two names, "BuildProjectCommand" before "MarkAsSaved", so the
        // check holds whichever of them arrived first.
        Assert.Equal(["BuildProjectCommand", "MarkAsSaved"], host.Names[5..].Order());
        // Single also proves that the one unsaved tab was saved exactly once.
        Assert.Equal(TabA.UniqueId, host.Received.OfType<SaveComponentCommand>().Single().UniqueId);
    }

    [Fact]
    public async Task Build_WithNothingUnsaved_BuildsAtOnce()
    {
        var host = new Host();

        await host.Kernel.Get<IAgent<BuildProject>>().Send(new BuildProject());

        // With no tabs and an unmodified project, no SaveComponentCommand or SaveProjectCommand is
        // sent, so no MarkAsSaved follows either.
        Assert.Equal(["GetAllUnsavedTabs", "SaveProjectIfModified", "BuildProjectCommand"], host.Names);
    }

    [Fact]
    public async Task WriteToDevice_SavesTabAndModifiedProjectBeforeWriting()
    {
        var host = new Host { UnsavedTabs = FList.Of(TabA), IsModified = true };

        await host.Kernel.Get<IAgent<WriteProjectToDevice>>().Send(new WriteProjectToDevice());

        Assert.Equal(SavedBeforeCommand, host.Names[..5]);
        // Sorted, "MarkAsSaved" comes before "WriteProjectToDeviceCommand", which is the reverse
        // of the build test's order.
        Assert.Equal(["MarkAsSaved", "WriteProjectToDeviceCommand"], host.Names[5..].Order());
    }

    [Fact]
    public async Task Save_SavesEveryTabThenTheModifiedProjectAndMarksItAfterTheResult()
    {
        var host = new Host { UnsavedTabs = FList.Of(TabA, TabB), IsModified = true };

        await host.Kernel.Get<IAgent<SaveProject>>().Send(new SaveProject());

        // The saves follow the list's order, TabA then TabB, and each carries its own tab's id and
        // plugin URN.
        Assert.Equal([(TabA.UniqueId, TabA.PluginUrn), (TabB.UniqueId, TabB.PluginUrn)],
            host.Received.OfType<SaveComponentCommand>().Select(save => (save.UniqueId, save.PluginUrn)));
        // The exact sequence shows that MarkAsSaved comes only after SaveProjectResult has come
        // back.
        Assert.Equal(["GetAllUnsavedTabs", "SaveComponentCommand", "SaveComponentCommand", "SaveProjectIfModified",
            "SaveProjectCommand", "SaveProjectResult", "MarkAsSaved"], host.Names);
    }

    [Fact]
    public async Task Save_UnmodifiedProject_IsNotSaved()
    {
        var host = new Host();

        await host.Kernel.Get<IAgent<SaveProject>>().Send(new SaveProject());

        // An unmodified project ends the chain at SaveProjectIfModified, and nothing is marked as
        // saved.
        Assert.Equal(["GetAllUnsavedTabs", "SaveProjectIfModified"], host.Names);
    }

    [Fact]
    public async Task Open_SavesModifiedProjectThenResetsAndOpensTheFile()
    {
        var host = new Host { IsModified = true };

        await host.Kernel.Get<IAgent<OpenProject>>().Send(new OpenProject("next.proj", host.MainPresenter));

        // The modified project is saved before polling stops, documents close, both resets run and
        // the file is opened.
        Assert.Equal(["GetAllUnsavedTabs", "SaveProjectIfModified", "SaveProjectCommand", "SaveProjectResult",
            "StopDevicePollingCommand", "CloseAllDocuments", "ResetProject", "ResetTree", "OpenProjectFromFileCommand"],
            host.Names);
        Assert.Equal("next.proj", host.Received.OfType<OpenProjectFromFileCommand>().Single().ProjectFileName);
    }

    [Fact]
    public async Task Open_WaitsForBothResets()
    {
        // The tree never signals that its reset is done, so OpenProjectFromFileCommand is never
        // sent and the recorded names end with the two resets.
        var host = new Host { HoldTreeReset = true };

        await host.Kernel.Get<IAgent<OpenProject>>().Send(new OpenProject("next.proj", host.MainPresenter));

        Assert.Equal(["ResetProject", "ResetTree"], host.Names[^2..]);
    }

    [Fact]
    public async Task Create_AnnouncesTheProjectThenCreatesIt()
    {
        var host = new Host();

        // The arguments are the project file, target unique id, target file and modification. The
        // checks below trace "target.xml" to TargetFileName and "uid-1" to TargetUniqueId.
        await host.Role(InjectingAgentType.CreateProjectService)
            .Send(new CreateProject("new.proj", "uid-1", "target.xml", "mod-1", host.MainPresenter));

        Assert.Equal(["GetAllUnsavedTabs", "SaveProjectIfModified", "StopDevicePollingCommand", "CloseAllDocuments",
            "ResetProject", "ResetTree", "ResetPluginsCommand", "ResetPluginResult", "ProjectCreationStartedEvent",
            "CreateNewProjectCommand"], host.Names);
        var started = host.Received.OfType<ProjectCreationStartedEvent>().Single();
        Assert.Equal("new.proj", started.ProjectFileName);
        Assert.Equal(("target.xml", "uid-1"), (started.Targets.Single().TargetFileName, started.Targets.Single().TargetUniqueId));
        var create = host.Received.OfType<CreateNewProjectCommand>().Single();
        Assert.Equal(("target.xml", "uid-1", "new.proj", "mod-1"),
            (create.TargetFileName, create.TargetUniqueId, create.ProjectFileName, create.ModificationName));
    }

    [Fact]
    public async Task Create_StopsWhenPluginsFailToReset()
    {
        // ResetPluginResult(true) reports a failure, so neither ProjectCreationStartedEvent nor
        // CreateNewProjectCommand follows.
        var host = new Host { PluginsFail = true };

        await host.Role(InjectingAgentType.CreateProjectService)
            .Send(new CreateProject("new.proj", "uid-1", "target.xml", "mod-1", host.MainPresenter));

        Assert.Equal(["ResetPluginsCommand", "ResetPluginResult"], host.Names[^2..]);
    }

    /// <summary>
    /// Yes saves the tab and then the project. No skips the tab but still saves the modified
    /// project. Null (cancel) ends right after the question, and the continuation never records
    /// ReadyToClose.
    /// </summary>
    [Theory]
    [InlineData(true, "GetAllUnsavedTabs ShowMessageView SaveComponentCommand SaveProjectIfModified SaveProjectCommand SaveProjectResult MarkAsSaved ReadyToClose")]
    [InlineData(false, "GetAllUnsavedTabs ShowMessageView SaveProjectIfModified SaveProjectCommand SaveProjectResult MarkAsSaved ReadyToClose")]
    [InlineData(null, "GetAllUnsavedTabs ShowMessageView")]
    public async Task Close_AsksBeforeSavingTabs(bool? answer, string expected)
    {
        var host = new Host { UnsavedTabs = FList.Of(TabA), IsModified = true, Answer = answer };

        await host.Role(InjectingAgentType.CloseMainViewService)
            .Send(new CloseApplication(host.MainPresenter, () => Task.FromResult(host.Record("ReadyToClose"))));

        Assert.Equal(expected.Split(' '), host.Names);
        // The question's text must be the resource text that UnsavedTabsManager puts in
        // ShowMessageView.
        Assert.Equal("На вкладках присутствуют несохраненные файлы. Сохранить?",
            host.Received.OfType<ShowMessageView<ProjectPreviousSavingHeader>>().Single().Message);
    }

    [Fact]
    public async Task NoAnswerFromTheDock_ReachesTheErrorHandler()
    {
        var host = new Host { UnsavedTabs = null, IsModified = true };

        await host.Kernel.Get<IAgent<BuildProject>>().Send(new BuildProject());

        // The InvalidOperationException is recorded by the error sink, and no other message is
        // sent after the question to the dock.
        Assert.Equal(["GetAllUnsavedTabs", "InvalidOperationException"], host.Names);
    }

    [Fact]
    public async Task AgentBoundWithoutRole_NeverTakesARolesPlace()
    {
        var host = new Host { UnsavedTabs = FList.Of(TabA) };
        var extra = new Host(); // only its recording main presenter is used, bound here with no role
        host.Kernel.Bind<IAgent>().ToConstant(extra.MainPresenter);

        await host.Kernel.Get<IAgent<BuildProject>>().Send(new BuildProject());

        Assert.Equal(["GetAllUnsavedTabs", "SaveComponentCommand", "SaveProjectIfModified", "BuildProjectCommand"], host.Names);
        Assert.Empty(extra.Received);
    }
}
