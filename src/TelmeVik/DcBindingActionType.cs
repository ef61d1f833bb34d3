/*
 * Nine action kinds, numbered zero to eight in declared order.
 */
namespace TelmeVik
{
    public enum DcBindingActionType { RenameFile, DeleteFiles, CreateFolder, AddNotes, SetPriority, ExpandAllFolders, CollapseAllFolders, ViewAssetInternally, ViewAssetExternally }
}
