/*
 * Save request that pairs a list of unsaved tabs with an OnSaved callback.
 */
using FunctionalProgramming;

namespace Application.Messages;

public class SaveUnsavedTabs
{
    public FList<TabData> UnsavedTabs { get; }

    public Func<Task>? OnSaved { get; }

    public SaveUnsavedTabs(FList<TabData> unsavedTabs, Func<Task> onSaved)
    {
        UnsavedTabs = unsavedTabs;
        OnSaved = onSaved;
    }
}
