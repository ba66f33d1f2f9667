/*
 * Message with no fields; its type alone carries the build request.
 */
namespace Application.Messages;

public class BuildProject
{
}
