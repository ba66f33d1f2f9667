/*
 * Sets the main window title text and its modified flag together.
 */
namespace Application.Messages.MainPresenter;

public sealed class UpdateTitle
{
    public string Title { get; }

    public bool IsModified { get; }


    public UpdateTitle(string title, bool isModified)
    {
        Title = title;
        IsModified = isModified;
    }
}
