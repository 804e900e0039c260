namespace Ebys.Application.DTOs;

/// <summary>Updates an existing named preset for the Kompoz form.</summary>
public record UpdateDocumentComposePresetDto(
    Guid Id,
    string Name,
    string Subject,
    Guid? SdpCodeId,
    List<PresetDistributionItemDto> DistributionItems);
