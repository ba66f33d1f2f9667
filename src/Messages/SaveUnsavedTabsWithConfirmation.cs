/*
 * Sent by CreateProjectService when unsaved tabs exist. OnSaved continues project creation, and
 * MainPresenter is the presenter agent passed along for the confirmation.
 */
using AgentModel.Contract;
using FunctionalProgramming;

namespace Application.Messages;

public class SaveUnsavedTabsWithConfirmation
{
    public FList<TabData> UnsavedTabs { get; }

    public IAgent MainPresenter { get; }
    public Func<Task> OnSaved { get; }

    public SaveUnsavedTabsWithConfirmation(FList<TabData> unsavedTabs, IAgent mainPresenter, Func<Task> onSaved)
    {
        this.MainPresenter = mainPresenter;
        UnsavedTabs = unsavedTabs;
        OnSaved = onSaved;
    }
}
