namespace VelreLio.Shared
{
    /// <summary>
    /// Where a Test's work comes from: the name of the producing job.
    /// </summary>
    internal class Producer
    {
        internal string Name { get; }

        internal Producer(string name) => Name = name;
    }
}
