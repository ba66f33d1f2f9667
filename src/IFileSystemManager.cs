/*
 * Copies directory contents and checks whether files exist or directories are empty.
 */
namespace Application;

public interface IFileSystemManager
{
    void CopyAll(string sourceDir, string targetDir, bool overwrite = true);

    bool ExistsFile(string fileName);

    bool DirectoryIsEmpty(string directory);
}
