/*
 * Main-presenter reset request holding an OnReset callback; CreateProjectService passes a
 * trigger's signal here.
 */
namespace Application.Messages.MainPresenter;

public class ResetProject
{
    public Func<Task> OnReset { get; }


    public ResetProject(Func<Task> onReset)
    {
        OnReset = onReset;
    }
}
