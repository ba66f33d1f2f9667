/*
 * Keys for InjectAgent that choose which agent a constructor parameter receives.
 */
namespace Application;

public enum InjectingAgentType
{
    CloseMainViewService, 
    CreateProjectService, 
    CustomDocumentDock,
    NewProjectPresenter, 
    MainPresenter, 
    UnsavedTabsManager, 
    ProjectTreePresenter
}
