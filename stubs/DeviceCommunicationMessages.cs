// Small stand-in for the message types of the larger program's device communication module.
namespace DeviceCommunication.Messages.Commands;

public sealed class StopDevicePollingCommand { }
