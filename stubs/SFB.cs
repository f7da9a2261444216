// Stand-in for Standalone File Browser (SFB), the native open and save file dialogs: there is no
// window to show, so a dialog answers with the path the user typed with the command, as a full
// path; no path typed is a cancelled dialog.
using System.IO;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        /// <summary>
        /// Set by the host before the dialog opens; null or empty cancels it.
        /// </summary>
        public static string TypedPath;

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            return string.IsNullOrEmpty(TypedPath) ? new string[0] : new[] { Path.GetFullPath(TypedPath) };
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            return string.IsNullOrEmpty(TypedPath) ? string.Empty : Path.GetFullPath(TypedPath);
        }
    }
}
