namespace Application.Messages;

/// <summary>
/// Describes a message box. Header is optional and defaults to null when omitted.
/// </summary>
public sealed class MessageData
{
    public MessageData(string content, MessageBoxButtons buttons, MessageBoxImages images, string? header = null)
    {
        Header = header;
        Content = content;
        Buttons = buttons;
        Images = images;
    }

    /// <summary>
    /// Загаловок окна.
    /// </summary>
    public string? Header { get; }

    /// <summary>
    /// Содержимое сообщения.
    /// </summary>
    public string Content { get; }

    /// <summary>
    /// Кнопки сообщения.
    /// </summary>
    public MessageBoxButtons Buttons { get; }

    /// <summary>
    /// Иконка сообщения.
    /// </summary>
    public MessageBoxImages Images { get; }
}

/// <summary>
/// Which button set the box shows. Only YesNoCancel can produce a null Result.
/// </summary>
public enum MessageBoxButtons
{
    Ok,
    YesNo,
    YesNoCancel
}

public enum MessageBoxImages
{
    Info,
    Warning
}
