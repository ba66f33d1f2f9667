/*
 * Request with no fields that the document dock answers with a list of unsaved tabs.
 */
namespace Application.Messages.DocumentDock;

public class GetAllUnsavedTabs { }
