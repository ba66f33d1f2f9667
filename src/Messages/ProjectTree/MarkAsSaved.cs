/*
 * Project tree message with no fields; its type alone means mark as saved.
 */
namespace Application.Messages.ProjectTree;

public sealed class MarkAsSaved { }
