/*
 * Message with no fields; its type alone requests writing the project to a device.
 */
namespace Application.Messages;

public class WriteProjectToDevice { }
