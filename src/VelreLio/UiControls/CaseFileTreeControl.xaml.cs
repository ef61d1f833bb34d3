using VelreLio.Factories;

namespace VelreLio.UiControls
{
    /// <summary>
    /// The tree of the case's files that CaseFileBrowserControl embeds, over the browser's
    /// ProxyIterator.
    /// </summary>
    public partial class CaseFileTreeControl
    {
        internal CaseFileTreeControl(ProxyIterator viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
