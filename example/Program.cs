// Plays the host's part: binds the stand-ins beside ApplicationModule and sends one request.
using AgentModel;
using AgentModel.Contract;
using Application;
using Application.Messages;
using Example;
using FunctionalProgramming;
using MessageBus;
using Ninject;
using PluginsBridge.Messages.Commands;
using ProjectTree.Messages.Commands;
using UniformResourceName;

// Options may appear anywhere. Every other argument goes to requestArgs in order, so "open
// --modified a.proj" still makes the request "open a.proj".
var requestArgs = new List<string>();
var tabs = new List<TabData>();
var isModified = false;
bool? answer = true;
for (var i = 0; i < args.Length; i++)
    switch (args[i])
    {
        case "--tab":
            // Each tab's Guid comes from its position, 1 for the first and 2 for the second, so
            // the ids differ. ++i consumes the title, and a final --tab with no title throws
            // IndexOutOfRangeException.
            tabs.Add(new TabData(new Guid(tabs.Count + 1, 0, 0, new byte[8]), new Urn("urn:example:editor"), args[++i]));
            break;
        case "--modified":
            isModified = true;
            break;
        case "--answer":
            // Any word other than yes, no or cancel ends the program with an ArgumentException.
            answer = args[++i] switch { "yes" => true, "no" => false, "cancel" => null, var other => throw new ArgumentException($"--answer {other}") };
            break;
        default:
            requestArgs.Add(args[i]);
            break;
    }

var roleKey = typeof(InjectAgentAttribute).FullName!;
var kernel = new StandardKernel(new ApplicationModule());
var bus = new InProcessMessageBus();
// Only these two commands get answers. Others that reach the bus, such as SaveComponentCommand,
// are printed by PrintingBus and then dropped, because nothing subscribes to them.
var modules = new ModulesStandIn();
bus.Subscribe<SaveProjectCommand>(modules);
bus.Subscribe<ResetPluginsCommand>(modules);
kernel.Bind<IMessageBus>().ToConstant(new PrintingBus(bus));
kernel.Bind<IReturnAddress>().ToConstant(new ReturnAddress());
kernel.Bind<IAgent<Exception>>().ToConstant(new PrintingAgent<Exception>("error", error => $"{error.GetType().Name}: {error.Message}"));
kernel.Bind<IAgent<LogMessage>>().ToConstant(new PrintingAgent<LogMessage>("log", log => log.Text));
kernel.Bind<IReplyAgent>().ToConstant(new DockStandIn(FList.Of(tabs.ToArray())))
    .WithMetadata(roleKey, InjectingAgentType.CustomDocumentDock);
kernel.Bind<IAgent>().ToConstant(new ProjectTreeStandIn(isModified))
    .WithMetadata(roleKey, InjectingAgentType.ProjectTreePresenter);
// The main presenter is not bound in the kernel; the open, create and close messages carry it.
var mainPresenter = new MainPresenterStandIn(answer);

IAgent Role(InjectingAgentType role) => kernel.Get<IAgent>(new InjectAgentAttribute(role).Matches);

// open needs exactly one more argument and create exactly four. Any other count, or an unknown
// word, gives null and the usage text.
var request = requestArgs.FirstOrDefault() switch
{
    "build" => kernel.Get<IAgent<BuildProject>>().Send(new BuildProject()),
    "write" => kernel.Get<IAgent<WriteProjectToDevice>>().Send(new WriteProjectToDevice()),
    "save" => kernel.Get<IAgent<SaveProject>>().Send(new SaveProject()),
    "open" when requestArgs.Count == 2 =>
        kernel.Get<IAgent<OpenProject>>().Send(new OpenProject(requestArgs[1], mainPresenter)),
    "create" when requestArgs.Count == 5 => Role(InjectingAgentType.CreateProjectService).Send(
        new CreateProject(requestArgs[1], requestArgs[2], requestArgs[3], requestArgs[4], mainPresenter)),
    "close" => Role(InjectingAgentType.CloseMainViewService).Send(new CloseApplication(mainPresenter, () =>
    {
        Console.WriteLine("ready to close");
        return Task.CompletedTask;
    })),
    _ => null
};
if (request is null)
{
    Console.Error.WriteLine("usage: build | write | save | open FILE | create FILE TARGET-UID TARGET-FILE MODIFICATION" +
        " | close [--tab TITLE]... [--modified] [--answer yes|no|cancel]");
    // Exit code 2 means no request was made.
    return 2;
}
await request;
return 0;
