/*
 * Project tree message with no fields; its type alone requests disabling online mode.
 */
namespace Application.Messages.ProjectTree;

public sealed class DisableOnlineMode { }
