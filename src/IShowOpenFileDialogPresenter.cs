/*
 * Shows an open-file dialog asynchronously and yields a nullable file name.
 */
namespace Application;

public interface IShowOpenFileDialogPresenter
{
    Task<string?> Show();
}
