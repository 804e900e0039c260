namespace Ebys.Application.DTOs;

/// <summary>
/// Defaults merged from all matching automation rules for a new correspondence draft.
/// </summary>
public record AutomationDraftDefaultsDto
{
  public Guid? SdpCodeId { get; init; }
  public string? SdpCodeDisplay { get; init; }
  public string? HtmlContent { get; init; }
  /// <summary>
  /// Collections start empty, never null, so callers can append merged items or iterate without a
  /// null check.
  /// </summary>
  public List<ApprovalFlowPresetItemDto> Signatories { get; init; } = new();
  public List<PresetDistributionItemDto> DistributionItems { get; init; } = new();
  public List<string> AppliedRuleNames { get; init; } = new();
}
