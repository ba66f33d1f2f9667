/*
 * Close request carrying the requesting agent and a callback that runs once closing may proceed.
 */
using AgentModel.Contract;

namespace Application;

public sealed class CloseApplication
{
  public CloseApplication(IAgent sender, Func<Task> readyToClose)
  {
    Sender = sender;
    ReadyToClose = readyToClose;
  }

  public readonly Func<Task> ReadyToClose;
  public IAgent Sender { get; }
}
