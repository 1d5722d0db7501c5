/*
 * Holds a file path string that can be relative or absolute. Coerce filters every assignment: null
 * clears the path, a path that Common.IsValidFilePath accepts is stored, and anything else leaves
 * the previous value in place. FileName and FileExtension are computed from the current path.
 * OnValueChanged raises change notifications for them, so bindings refresh whenever the path
 * changes.
 */
using System.IO;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing a file-system file path of any kind (relative or absolute).
    /// </summary>
    [ElementType(Name = "FilePath", ElementName = "FilePath")]
    public class FilePathContainer : Container<string>
    {
        #region Construction

        public FilePathContainer(string filePath)
            : base(StaticConverters.String, Coerce)
        {
            // Runs the path through Coerce, so an invalid initial path leaves whatever value the
            // container held before.
            UpdateValue(filePath);
        }

        protected override void OnValueChanged(string oldValue)
        {
            base.OnValueChanged(oldValue);

            // These properties have no storage of their own, so their change notifications are
            // raised here, each time the path itself changes.
            this.OnPropertyChanged("FileName");
            this.OnPropertyChanged("FileExtension");
        }

        static string Coerce(Container<string> container, string oldValue, string newValue)
        {
            if (newValue == null) {

                return null;
            }

            if (Solratra.Common.IsValidFilePath(newValue)) {

                return newValue;
            }

            // The invalid path is rejected silently by keeping the old value, rather than by
            // clearing it.
            return oldValue;
        }
        #endregion

        public string FileName {
            get {
                if (IsNotNull) {

                    // For example, "C:\dir\a.txt" gives "a.txt".
                    return System.IO.Path.GetFileName(Value);
                }

                return string.Empty;
            }
        }

        public string FileExtension {
            get {
                if (IsNotNull) {

                    // For example, "a.txt" gives ".txt"; a path without an extension gives an
                    // empty string.
                    return System.IO.Path.GetExtension(Value);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The container must not be null, because its Value is read directly.
        /// </summary>
        public static implicit operator string(FilePathContainer container)
        {
            return container.Value;
        }

        public static implicit operator FilePathContainer(string filePath)
        {
            return new FilePathContainer(filePath);
        }
    }
}
