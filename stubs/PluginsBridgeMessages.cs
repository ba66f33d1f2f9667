// Small stand-in for the message types of the larger program's plug-ins bridge module.
using AgentModel.Messages;
using MessageBus.MessageHeaders;
using PluginsBridge.Messages.CommandResults;
using UniformResourceName;

namespace PluginsBridge.Messages.Commands
{
    public sealed class ResetPluginsCommand : Message<ReturnHeader<ResetPluginResult>>
    {
        public ResetPluginsCommand(ReturnHeader<ResetPluginResult> header) : base(header) { }
    }

    public sealed class SaveComponentCommand
    {
        public SaveComponentCommand(Guid uniqueId, Urn pluginUrn)
        {
            UniqueId = uniqueId;
            PluginUrn = pluginUrn;
        }

        public Guid UniqueId { get; }
        public Urn PluginUrn { get; }
    }
}

namespace PluginsBridge.Messages.CommandResults
{
    public sealed class ResetPluginResult
    {
        public ResetPluginResult(bool isFailure)
        {
            IsFailure = isFailure;
        }

        public bool IsFailure { get; }
    }
}
