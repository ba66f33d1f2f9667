/*
 * Message with no fields; its type alone signals enabling online mode.
 */
namespace Application.Messages;

public sealed class EnableOnlineMode { }
