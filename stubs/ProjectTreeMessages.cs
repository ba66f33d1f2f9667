// Small stand-in for the message types of the larger program's project tree module.
using AgentModel.Messages;
using MessageBus.MessageHeaders;
using ProjectTree.Messages.CommandResults;

namespace ProjectTree.Messages.Commands
{
    public sealed class SaveProjectCommand : Message<ReturnHeader<SaveProjectResult>>
    {
        public SaveProjectCommand(ReturnHeader<SaveProjectResult> header) : base(header) { }
    }

    public sealed class BuildProjectCommand { }

    public sealed class WriteProjectToDeviceCommand { }

    public sealed class OpenProjectFromFileCommand
    {
        public OpenProjectFromFileCommand(string? projectFileName)
        {
            ProjectFileName = projectFileName;
        }

        public string? ProjectFileName { get; }
    }

    public sealed class CreateNewProjectCommand
    {
        public CreateNewProjectCommand(string targetFileName, string targetUniqueId, string projectFileName,
            string modificationName)
        {
            TargetFileName = targetFileName;
            TargetUniqueId = targetUniqueId;
            ProjectFileName = projectFileName;
            ModificationName = modificationName;
        }

        public string TargetFileName { get; }
        public string TargetUniqueId { get; }
        public string ProjectFileName { get; }
        public string ModificationName { get; }
    }
}

namespace ProjectTree.Messages.CommandResults
{
    public sealed class SaveProjectResult { }
}
