/*
 * Asks to show the new-project view, supplying an immutable list of device names.
 */
using System.Collections.Immutable;

namespace Application.Messages;

public sealed class ShowNewProjectView
{
    public ShowNewProjectView(IImmutableList<string> deviceNames)
    {
        DeviceNames = deviceNames;
    }

    public IImmutableList<string> DeviceNames { get; }
}
