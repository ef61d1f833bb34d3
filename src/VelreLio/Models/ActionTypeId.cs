/*
 * Action kinds numbered explicitly in hex from 0x0 to 0xA, eleven values in all, so each keeps its
 * number if the members are reordered.
 */
namespace VelreLio.Models
{
    /// <summary>
    /// The type of action to log
    /// </summary>
    public enum ActionTypeId
    {
        CreateCase = 0x0,
        ArchiveCase = 0x1,
        RenameCase = 0x2,
        DragFilesIn = 0x3,
        RemoveFiles = 0x4,
        ImportCasePack = 0x5,
        ImportFromVis = 0x6,
        CreateVirtualDir = 0x7,
        RenameFile = 0x8,
        ExportCasePack = 0x9,
        SubmitCase = 0xA
    }
}
