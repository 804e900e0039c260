/*
 * Records for SDP codes: a read shape that nests child codes, plus create and update inputs.
 */
namespace Ebys.Application.DTOs;

public record SdpCodeDto(
    Guid Id,
    string Code,
    string Name,
    bool IsActive)
{
    public Guid? ParentSdpCodeId { get; init; }
    /// <summary>
    /// Defaults to an empty list; HasChildren is set separately and is not computed from it.
    /// </summary>
    public List<SdpCodeDto> Children { get; init; } = new();
    public bool HasChildren { get; init; }
    public string DisplayText { get; init; } = string.Empty;
}

public record CreateSdpCodeDto(
    string Code,
    string Name,
    bool IsActive,
    Guid? ParentSdpCodeId);

public record UpdateSdpCodeDto(
    Guid Id,
    string Code,
    string Name,
    bool IsActive,
    Guid? ParentSdpCodeId);
