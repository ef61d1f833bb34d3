/*
 * Lets the user check case files in a tree and send them to a modal submit window for one of three
 * file kinds. The constructor embeds a CaseFileTreeControl that shares this control's view model,
 * and keeps a checked-file count label in step with it. Each submit handler looks for its kind's
 * extension code among the case's file extensions and asks for confirmation when the code is
 * absent. It then builds the file set from the tree's checked files and opens SubmitCaseWindow for
 * the view model's current case.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Windows;
using ListBox = System.Windows.Controls.ListBox;
using TextBox = System.Windows.Controls.TextBox;
using VelreLio.Factories;
using VelreLio.Models;
using VelreLio.UiWindows;

namespace VelreLio.UiControls
{
    public partial class CaseFileBrowserControl
    {
        /// <summary>
        /// Supplies the current case for the submit window and the extension codes the handlers
        /// check.
        /// </summary>
        private readonly ProxyIterator m_ProxyIterator;
        private readonly CaseFileTreeControl m_CaseFileTreeControl;

        internal CaseFileBrowserControl(ProxyIterator viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
            this.m_ProxyIterator = viewModel;
            // The tree gets the same view model as this control's DataContext, so both work on the
            // same case.
            this.m_CaseFileTreeControl = new CaseFileTreeControl(viewModel);
            TreeGrid.Children.Add(m_CaseFileTreeControl);
            // The label is written only when the tree raises CheckedFilesChanged, so before the
            // first change it keeps its initial text. With 3 files checked it reads "3 file(s)
            // checked".
            m_CaseFileTreeControl.CheckedFilesChanged += () => TbCheckedFileCount.Text = $"{m_CaseFileTreeControl.CheckedFiles.Count} file(s) checked";
        }

        internal CaseFileTreeControl TreeControl => m_CaseFileTreeControl;

        /// <summary>
        /// The checked files of the tree.
        /// </summary>
        private RalneVex.Authentication.BridgePropertyAuth GetPlayForwardAuth() => RalneVex.Authentication.BridgePropertyAuth.FromFiles(m_CaseFileTreeControl.CheckedFiles);

        /// <summary>
        /// ShowDialog blocks until the submit window closes, so the calling handler resumes only
        /// after the submission has ended.
        /// </summary>
        private void ShowSubmitCaseWindow(RalneVex.Authentication.BridgePropertyAuth model)
        {	
			var window = new SubmitCaseWindow(m_ProxyIterator.CurrentCase(), model);
            window.ShowDialog();
        }

        /// <summary>
        /// Only an explicit No answer stops here, and any other result opens the submit window.
        /// Exceptions from the prompt or the window are caught here and shown with missingInfo as
        /// the title, so they never reach the calling handler's catch.
        /// </summary>
        private async Task ConfirmMissingFileAndSubmit(string missingInfo)
        {
            try
            {
                var confirmationResult = await this.ShowConfirmMessage("Missing Case Information", $"Case is currently missing '{missingInfo}. Do you want to continue?", "Yes", "No");
				
                if (confirmationResult == MessageBoxResult.No)
                {
                    return;
                }

                ShowSubmitCaseWindow(GetPlayForwardAuth());
            }
            catch (Exception ex)
            {
                await this.ShowMessageAsync(missingInfo, ex.Message);
            }
        }

        /// <summary>
        /// All three submit handlers share one flow and differ only in the extension code and
        /// message. Being async void event handlers, they catch every exception themselves.
        /// </summary>
        private async void Handle_SubmitRimageClick(object sender, RoutedEventArgs e)
        {
            const string where = "Validating case files";

            try
            {
                const string id = "RIM";
                const string spec = "Missing Rimage File (.rim)";

                // When CaseFileExtensions lacks "RIM", the user must confirm before submitting.
                // When it contains "RIM", the window opens at once.
                if (m_ProxyIterator.CaseFileExtensions.Contains(id) == false)
                {
                    await ConfirmMissingFileAndSubmit(spec);
                }
                else
                {
                    ShowSubmitCaseWindow(GetPlayForwardAuth());
                }
            }
            catch (Exception ex)
            {
                await this.ShowMessageAsync(where, ex.Message);
            }
        }

        /// <summary>
        /// Same flow as the Rimage handler, keyed on "BCA".
        /// </summary>
        private async void Handle_SubmitBriefcamClick(object sender, System.Windows.RoutedEventArgs e)
        {
            const string where = "Validating case files";

            try
            {
                const string id = "BCA";
                const string spec = "Missing Briefcam File (.bcbxf)";

                if (m_ProxyIterator.CaseFileExtensions.Contains(id) == false)
                {
                    await ConfirmMissingFileAndSubmit(spec);
                }
                else
                {
                    ShowSubmitCaseWindow(GetPlayForwardAuth());
                }
            }
            catch (Exception ex)
            {
                await this.ShowMessageAsync(where, ex.Message);
            }
        }

        /// <summary>
        /// Same flow as the Rimage handler, keyed on "TXT".
        /// </summary>
        private async void Handle_SubmitTranscriptionClick(object sender, System.Windows.RoutedEventArgs e)
        {
            const string where = "Validating case files";

            try
            {
                const string id = "TXT";
                const string spec = "Missing Transcription File (.txt)";

                if (m_ProxyIterator.CaseFileExtensions.Contains(id) == false)
                {
                    await ConfirmMissingFileAndSubmit(spec);
                }
                else
                {
                    ShowSubmitCaseWindow(GetPlayForwardAuth());
                }
            }
            catch (Exception ex)
            {
                await this.ShowMessageAsync(where, ex.Message);
            }
        }
    }
}
