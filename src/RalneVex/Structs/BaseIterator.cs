using System.IO;

namespace RalneVex.Structs
{
    internal record BaseIterator
    {
        private string _directory;
        private readonly string _fileName;

        public BaseIterator(string directory, string fileName)
        {
            _directory = directory;
            _fileName = fileName;
            // FilePath is fixed here; SetDirectory later changes only the directory that CurrentPath
            // uses.
            FilePath = Path.Combine(directory, fileName);
        }

        public string CurrentPath() => Path.Combine(_directory, _fileName);

        /// <summary>
        /// Null becomes empty, so CurrentPath then yields the bare file name.
        /// </summary>
        public void SetDirectory(string directory) => _directory = directory ?? "";

        public string FilePath { get; init; }

        public void GetParts(out string directory, out string fileName)
        {
            directory = _directory;
            fileName = _fileName;
        }
    }
}
