// Stand-ins for the host program (its window, document dock, project tree and the modules behind
// the message bus), which is not part of this project: each prints what reaches it and answers as
// the command line says.
using System.Collections;
using AgentModel.Contract;
using Application.Messages;
using Application.Messages.DocumentDock;
using Application.Messages.Headers;
using Application.Messages.MainPresenter;
using Application.Messages.ProjectTree;
using FunctionalProgramming;
using MessageBus;
using PluginsBridge.Messages.CommandResults;
using PluginsBridge.Messages.Commands;
using ProjectTree.Messages.CommandResults;
using ProjectTree.Messages.Commands;
using UniformResourceName;

namespace Example;

internal static class Host
{
    /// <summary>
    /// Prints who got which message, with the names and texts it carries.
    /// </summary>
    public static void Print(string who, object message, string? answer = null)
        => Console.WriteLine($"{who}: {Describe(message)}{(answer is null ? "" : " -> " + answer)}");

    private static string Describe(object message)
    {
        var values = message.GetType().GetProperties()
            .Select(property => (property.Name, Value: property.GetValue(message)))
            .Where(property => property.Value is string or ValueType or Urn or IEnumerable)
            .Select(property => $"{property.Name}={Text(property.Value)}")
            .ToList();
        var name = message.GetType().Name.Split('`')[0];
        return values.Count == 0 ? name : $"{name}({string.Join(", ", values)})";
    }

    private static string? Text(object? value) => value is IEnumerable items and not string
        ? $"[{string.Join(", ", items.Cast<object>().Select(Describe))}]"
        : value?.ToString();
}

/// <summary>
/// Stands in for the host's document dock: answers GetAllUnsavedTabs with the tabs it was given.
/// </summary>
internal sealed class DockStandIn(FList<TabData> unsavedTabs) : IReplyAgent
{
    public Task Send(object message)
    {
        Host.Print("document dock", message);
        return Task.CompletedTask;
    }

    public T? Ask<T>(object message) where T : class
    {
        Host.Print("document dock", message, $"[{string.Join(", ", unsavedTabs.Select(tab => tab.Title))}]");
        return message is GetAllUnsavedTabs ? unsavedTabs as T : null;
    }
}

/// <summary>
/// Stands in for the host's project tree presenter: tells whether the project is modified and
/// signals its reset at once.
/// </summary>
internal sealed class ProjectTreeStandIn(bool isModified) : IAgent
{
    public Task Send(object message)
    {
        Host.Print("project tree", message, message is SaveProjectIfModified ? $"modified: {isModified}" : null);
        return message switch
        {
            SaveProjectIfModified save => save.SaveAction(isModified),
            ResetTree reset => reset.OnReset(),
            _ => Task.CompletedTask
        };
    }
}

/// <summary>
/// Stands in for the host's main presenter: signals its reset at once and answers the question
/// with the given answer (null is cancel).
/// </summary>
internal sealed class MainPresenterStandIn(bool? answer) : IAgent
{
    public Task Send(object message)
    {
        Host.Print("main presenter", message, message is ShowMessageView<ProjectPreviousSavingHeader>
            ? answer switch { true => "yes", false => "no", null => "cancel" }
            : null);
        return message switch
        {
            ResetProject reset => reset.OnReset(),
            ShowMessageView<ProjectPreviousSavingHeader> question => question.Sender.Send(
                new ShowMessageViewResult<ProjectPreviousSavingHeader>(question.Header, answer, this)),
            _ => Task.CompletedTask
        };
    }
}

/// <summary>
/// Stands in for the modules behind the bus: answers SaveProjectCommand and ResetPluginsCommand
/// with a success.
/// </summary>
internal sealed class ModulesStandIn : IAgent
{
    public Task Send(object message) => message switch
    {
        SaveProjectCommand save => save.Header.Reply(new SaveProjectResult()),
        ResetPluginsCommand reset => reset.Header.Reply(new ResetPluginResult(false)),
        _ => Task.CompletedTask
    };
}

/// <summary>
/// Stands in for the host's bus: prints each message, then delivers it in process.
/// </summary>
internal sealed class PrintingBus(IMessageBus bus) : IMessageBus
{
    public Task Send(object message)
    {
        Host.Print("bus", message);
        return bus.Send(message);
    }
}

/// <summary>
/// Stands in for the host's error handler and logger: prints what it gets.
/// </summary>
internal sealed class PrintingAgent<T>(string who, Func<T, string> text) : IAgent<T>
{
    public Task Send(T message)
    {
        Console.WriteLine($"{who}: {text(message)}");
        return Task.CompletedTask;
    }
}
