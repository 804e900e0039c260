namespace Ebys.Application.DTOs;

/// <summary>Read DTO for a named distribution plan preset.</summary>
public record DistributionPlanPresetDto(
    Guid Id,
    string Name)
{
    /// <summary>Ordered entries.</summary>
    public List<PresetDistributionItemDto> Items { get; init; } = [];
}

/// <summary>Used when saving a new preset.</summary>
public record CreateDistributionPlanPresetDto(
    string Name,
    List<PresetDistributionItemDto> Items);

/// <summary>Used when renaming a preset or replacing its entries.</summary>
public record UpdateDistributionPlanPresetDto(
    Guid Id,
    string Name,
    List<PresetDistributionItemDto> Items);
