/*
 * Message with a generic header that asks the main presenter to show text; Sender records the
 * agent that asked.
 */
using AgentModel.Messages;
using AgentModel.Contract;

namespace Application.Messages.MainPresenter;

public class ShowMessageView<THeader>
    : Message<THeader>
{
    public string Message { get; }

    public IAgent Sender { get; }

    public ShowMessageView(THeader header, string message, IAgent sender)
        : base(header)
    {
        Message = message;
        Sender = sender;
    }
}
