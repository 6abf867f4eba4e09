using System.IO;

namespace NurEmrMaintain
{
    /// <summary>
    /// A directory: its full path, the names of its files and its sub-directories.
    /// </summary>
    public class MyFolder
    {
        public string path;
        public string[] files;
        public MyFolder[] folders;
    }

    /// <summary>
    /// Scans a directory and everything below it into a MyFolder.
    /// </summary>
    public class GetFile
    {
        public MyFolder GetList(string dirPath)
        {
            MyFolder folder = new MyFolder();
            folder.path = dirPath;
            string[] files = Directory.GetFiles(dirPath);
            folder.files = new string[files.Length];
            for (int i = 0; i < files.Length; i++)
            {
                folder.files[i] = Path.GetFileName(files[i]);
            }
            string[] dirs = Directory.GetDirectories(dirPath);
            folder.folders = new MyFolder[dirs.Length];
            for (int i = 0; i < dirs.Length; i++)
            {
                folder.folders[i] = GetList(dirs[i]);
            }
            return folder;
        }
    }

    public static class CreateFileOrFolder
    {
        /// <summary>
        /// Creates the folder name under parentDir if it is missing and returns its path; a rooted
        /// name is used as it is.
        /// </summary>
        public static string CreatFold(string parentDir, string name)
        {
            string path = Path.Combine(parentDir, name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
