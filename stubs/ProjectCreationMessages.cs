// Small stand-in for the larger program's own message types that announce a new project.
namespace OwenAlta.Messages
{
    public sealed class DeviceTarget
    {
        public DeviceTarget(string targetFileName, string targetUniqueId)
        {
            TargetFileName = targetFileName;
            TargetUniqueId = targetUniqueId;
        }

        public string TargetFileName { get; }
        public string TargetUniqueId { get; }
    }
}

namespace OwenAlta.Messages.Events
{
    public sealed class ProjectCreationStartedEvent
    {
        public ProjectCreationStartedEvent(IReadOnlyList<DeviceTarget> targets, string projectFileName)
        {
            Targets = targets;
            ProjectFileName = projectFileName;
        }

        public IReadOnlyList<DeviceTarget> Targets { get; }
        public string ProjectFileName { get; }
    }
}
