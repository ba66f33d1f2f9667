/*
 * Describes one document tab by its Guid, its plugin's URN and its title; every property is
 * read-only after construction.
 */
using UniformResourceName;

namespace Application.Messages;

public sealed class TabData
{
    /// <summary>
    /// Content tab ID
    /// </summary>
    public Guid UniqueId { get; }

    public Urn PluginUrn { get; }

    public string Title { get; }

    public TabData(Guid uniqueId, Urn pluginUrn, string title)
    {
        UniqueId = uniqueId;
        PluginUrn = pluginUrn;
        Title = title;
    }
}
