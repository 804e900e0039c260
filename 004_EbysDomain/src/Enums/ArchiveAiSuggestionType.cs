/*
 * Lists three kinds of archive AI suggestion: document type, metadata or folder.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveAiSuggestionType
{
    DocumentType = 0,
    Metadata = 1,
    Folder = 2,
}
