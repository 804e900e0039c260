namespace Ebys.Application.DTOs;

/// <summary>Read DTO for a named approval flow preset.</summary>
public record ApprovalFlowPresetDto(
    Guid Id,
    string Name)
{
    /// <summary>Ordered stages.</summary>
    public List<ApprovalFlowPresetItemDto> Items { get; init; } = [];
}

/// <summary>Used when saving a new preset.</summary>
public record CreateApprovalFlowPresetDto(
    string Name,
    List<CreateDocumentSignatoryDto> Items);

/// <summary>Used when renaming a preset or replacing its stages.</summary>
public record UpdateApprovalFlowPresetDto(
    Guid Id,
    string Name,
    List<CreateDocumentSignatoryDto> Items);
