/*
 * Carries the file name picked for a project as a message.
 */
namespace Application.Messages;

public class ProjectFileSelected
{
    public ProjectFileSelected(string fileName)
    {
        FileName = fileName;
    }

    public string FileName { get; }
}
