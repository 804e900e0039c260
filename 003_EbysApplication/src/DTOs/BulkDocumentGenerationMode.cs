/*
 * Picks whether bulk-generated documents stay drafts or go to approval. No member has the value 0.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public enum BulkDocumentGenerationMode
{
    Draft = 1,
    SendForApproval = 2,
}
