using AgentModel;
using AgentModel.Contract;
using Application.Messages;
using Application.Messages.DocumentDock;
using Application.Messages.Headers;
using Application.Messages.MainPresenter;
using Application.Messages.ProjectTree;
using FunctionalProgramming;
using MessageBus;
using MessageBus.MessageHeaders;
using Ninject;
using PluginsBridge.Messages.CommandResults;
using PluginsBridge.Messages.Commands;
using ProjectTree.Messages.CommandResults;
using ProjectTree.Messages.Commands;

namespace Application.Tests;

/// <summary>
/// A kernel with ApplicationModule and recording stand-ins for the host's part: the document dock,
/// the project tree presenter, the main presenter, and the modules behind the stubs' bus that answer
/// SaveProjectCommand and ResetPluginsCommand and take a moment to save a tab. Every message that
/// reaches them, every answer they send back and every error is recorded in order.
/// </summary>
internal sealed class Host
{
    private readonly List<object> _received = [];

    public Host()
    {
        var roleKey = typeof(InjectAgentAttribute).FullName!;
        var bus = new InProcessMessageBus();
        var modules = new StandIn(message => message switch
        {
            SaveProjectCommand save => Reply(save.Header, new SaveProjectResult()),
            ResetPluginsCommand reset => Reply(reset.Header, new ResetPluginResult(PluginsFail)),
            SaveComponentCommand => Task.Delay(10),
            _ => Task.CompletedTask
        });
        bus.Subscribe<SaveProjectCommand>(modules);
        bus.Subscribe<SaveComponentCommand>(modules);
        bus.Subscribe<ResetPluginsCommand>(modules);

        MainPresenter = new StandIn(message => Record(message) switch
        {
            ResetProject reset => reset.OnReset(),
            ShowMessageView<ProjectPreviousSavingHeader> question => question.Sender.Send(
                new ShowMessageViewResult<ProjectPreviousSavingHeader>(question.Header, Answer, MainPresenter!)),
            _ => Task.CompletedTask
        });

        Kernel.Bind<IMessageBus>().ToConstant(new StandIn(message => bus.Send(Record(message))));
        Kernel.Bind<IReturnAddress>().ToConstant(new ReturnAddress());
        Kernel.Bind<IAgent<Exception>>().ToConstant(new Sink<Exception>(this));
        Kernel.Bind<IAgent<LogMessage>>().ToConstant(new Sink<LogMessage>(this));
        Kernel.Bind<IReplyAgent>()
            .ToConstant(new StandIn(message => Task.FromResult(Record(message)),
                message => Record(message) is GetAllUnsavedTabs ? UnsavedTabs : null))
            .WithMetadata(roleKey, InjectingAgentType.CustomDocumentDock);
        Kernel.Bind<IAgent>()
            .ToConstant(new StandIn(message => Record(message) switch
            {
                SaveProjectIfModified save => save.SaveAction(IsModified),
                ResetTree reset when !HoldTreeReset => reset.OnReset(),
                _ => Task.CompletedTask
            }))
            .WithMetadata(roleKey, InjectingAgentType.ProjectTreePresenter);
    }

    public StandardKernel Kernel { get; } = new(new ApplicationModule());

    /// <summary>
    /// The dock's answer to GetAllUnsavedTabs; null gives no answer.
    /// </summary>
    public FList<TabData>? UnsavedTabs { get; set; } = FList.Of<TabData>();

    public bool IsModified { get; set; }

    /// <summary>
    /// The main presenter's answer to the question: yes, no, or null for cancel.
    /// </summary>
    public bool? Answer { get; set; } = true;

    /// <summary>
    /// When set, the tree never signals that its reset is done.
    /// </summary>
    public bool HoldTreeReset { get; set; }

    public bool PluginsFail { get; set; }

    public IAgent MainPresenter { get; }

    public IReadOnlyList<object> Received
    {
        get { lock (_received) return _received.ToList(); }
    }

    /// <summary>
    /// What was received, by type name; a text stands for itself.
    /// </summary>
    public string[] Names => Received.Select(message => message as string ?? message.GetType().Name.Split('`')[0]).ToArray();

    public IAgent Role(InjectingAgentType role) => Kernel.Get<IAgent>(new InjectAgentAttribute(role).Matches);

    public T Record<T>(T message) where T : notnull
    {
        lock (_received) _received.Add(message);
        return message;
    }

    private Task Reply<T>(ReturnHeader<T> header, T result) where T : notnull => header.Reply(Record(result));

    private sealed class StandIn(Func<object, Task> receive, Func<object, object?>? ask = null) : IReplyAgent, IMessageBus
    {
        public Task Send(object message) => receive(message);

        public T? Ask<T>(object message) where T : class => ask?.Invoke(message) as T;
    }

    private sealed class Sink<T>(Host host) : IAgent<T> where T : notnull
    {
        public Task Send(T message) => Task.FromResult(host.Record(message));
    }
}
