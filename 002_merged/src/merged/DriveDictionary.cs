using System;

namespace merged
{
    /// <summary>
    /// The backup-exists dialog (AddinLayout.backupExistsView): asks what to do with a backup
    /// folder that already exists under rootPath, and hands back the name the user settled on.
    /// </summary>
    public interface DriveDictionary
    {
        IconList SearchTextFile(string rootPath, string folderName, out string newName, Predicate<string> isValid);

        void CloneView();
    }
}
