/*
 * Tells the main presenter whether the save-project button is enabled.
 */
namespace Application.Messages.MainPresenter;

public class UpdateSaveProjectButton
{
    public bool Enabled { get; }

    public UpdateSaveProjectButton(bool enabled)
    {
        Enabled = enabled;
    }
}
