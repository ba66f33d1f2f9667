namespace Application;

/// <summary>
/// Editor presenter for Structured Text.
/// </summary>
public interface IStEditorPresenter
{
    /// <summary>
    /// Обновить текст в редакторе
    /// </summary>
    /// <param name="text">Новый текст</param>
    void SetEditorText(string text);
}
