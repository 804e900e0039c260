/*
 * Archive rights as bit flags combined with bitwise OR; All is the ten bits View through Manage,
 * value 1023, and FullControl is 8191.
 */
namespace Ebys.Domain.Enums;

[Flags]
public enum ArchivePermission
{
    None = 0,
    View = 1 << 0,
    AddDocument = 1 << 1,
    EditDocument = 1 << 2,
    DeleteDocument = 1 << 3,
    EditMetadata = 1 << 4,
    ChangeDocumentType = 1 << 5,
    Download = 1 << 6,
    Move = 1 << 7,
    Share = 1 << 8,
    Manage = 1 << 9,
    All = View | AddDocument | EditDocument | DeleteDocument | EditMetadata | ChangeDocumentType | Download | Move | Share | Manage,
    /// <summary>
    /// These bits lie outside All, so a holder of All does not get them.
    /// </summary>
    UpdateFolder = 1 << 10,
    BulkOperate = 1 << 11,
    ApproveDestruction = 1 << 12,
    /// <summary>
    /// Every bit, including those added after All.
    /// </summary>
    FullControl = All | UpdateFolder | BulkOperate | ApproveDestruction,
    /// <summary>
    /// Each alias shares its target's bit, so HasFlag(Read) equals HasFlag(View).
    /// </summary>
    Read = View,
    CreateDocument = AddDocument,
    Delete = DeleteDocument,
    ManagePermissions = Manage
}
