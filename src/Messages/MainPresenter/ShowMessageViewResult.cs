using AgentModel.Contract;
using AgentModel.Messages;

namespace Application.Messages.MainPresenter;

/// <summary>
/// Reply to ShowMessageView; it carries the same header type for correlation.
/// </summary>
public class ShowMessageViewResult<THeader> : Message<THeader>
{
    /// <summary>
    /// Результат действия с окном:
    /// - true — Да или Ок
    /// - false — Нет
    /// - null — Отмена
    /// </summary>
    public bool? Result { get; }

    /// <summary>
    /// Presenter that showed the view, so the receiver can address follow-up messages.
    /// </summary>
    public IAgent MainPresenter { get; }

    public ShowMessageViewResult(THeader header, bool? result, IAgent mainPresenter) : base(header)
    {
        Result = result;
        MainPresenter = mainPresenter;
    }
}
