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
            // FilePath is fixed here; ManageAlgo later changes only the directory that ResolveAlgo
            // uses.
            FilePath = Path.Combine(directory, fileName);
        }

        public string ResolveAlgo() => Path.Combine(_directory, _fileName);

        /// <summary>
        /// Null becomes empty, so ResolveAlgo then yields the bare file name.
        /// </summary>
        public void ManageAlgo(string directory) => _directory = directory ?? "";

        public string FilePath { get; init; }

        public void MoveAlgo(out string directory, out string fileName)
        {
            directory = _directory;
            fileName = _fileName;
        }
    }
}
