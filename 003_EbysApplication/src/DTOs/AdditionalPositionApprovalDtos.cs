using Ebys.Domain.Entities;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

// ── Query DTOs ─────────────────────────────────────────────────────────────────

/// <summary>Resource grants of a position.</summary>
public record PositionResourceGrantDto(
    PositionResourceAccessMode          SdpAccessMode,
    IReadOnlySet<Guid>                  SdpCodeIds,
    PositionResourceAccessMode          LetterheadAccessMode,
    IReadOnlySet<Guid>                  LetterheadIds,
    PositionResourceAccessMode          ArchiveAccessMode,
    IReadOnlySet<Guid>                  ArchiveLocationIds);

/// <summary>A position the user can switch to, either held directly or as a proxy.</summary>
public record PositionSwitchOptionDto(
    Guid    UserPositionId,
    string  DisplayName,
    string  DepartmentName,
    string  TitleName,
    bool    IsPrimary,
    bool    IsProxy,
    Guid?   ProxyId = null);

// ── Command Inputs ─────────────────────────────────────────────────────────────

/// <summary>Settings for an additional position approval step.</summary>
public record ConfigureAdditionalPositionApprovalDto(
    Guid                      WorkflowDefinitionId,
    WorkflowBindingScopeType  ScopeType,
    Guid?                     ScopeId,
    string?                   ParaphManagerLevels,
    int                       SignatureManagerLevel,
    int                       Priority = 0);
