using System.IO;

public static class DirectoryUtils
{
    /// <summary>
    /// Creates the folder when it is missing.
    /// </summary>
    public static DirectoryInfo SafeCreateDirectory(string path)
    {
        return Directory.Exists(path) ? new DirectoryInfo(path) : Directory.CreateDirectory(path);
    }

    /// <summary>
    /// Deletes the files in the folder that match the pattern, such as "*.png".
    /// </summary>
    public static void DeleteDirectoryFiles(string path, string searchPattern)
    {
        foreach (string file in Directory.GetFiles(path, searchPattern))
        {
            File.Delete(file);
        }
    }
}
