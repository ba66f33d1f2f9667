/*
 * Header that pairs unsaved tabs with an OnSaved callback; both values are fixed at construction.
 */
using FunctionalProgramming;

namespace Application.Messages.Headers;


public sealed class ProjectPreviousSavingHeader
{
    public FList<TabData> UnsavedTabs { get; }
    public Func<Task> OnSaved { get; }

    public ProjectPreviousSavingHeader(FList<TabData> unsavedTabs, Func<Task> onSaved)
    {
        UnsavedTabs = unsavedTabs;
        OnSaved = onSaved;
    }
}
