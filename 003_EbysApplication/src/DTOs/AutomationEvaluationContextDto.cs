/*
 * Holds the facts about one document or workflow action that an automation evaluation can read.
 * Every property is nullable and init-only, so callers set only what they know.
 */
namespace Ebys.Application.DTOs;
using System;
using Ebys.Domain.Enums;

public record AutomationEvaluationContextDto
{
  public DocumentType? DocumentType { get; init; }
  public string? Subject { get; init; }
  public string? IncomingSource { get; init; }
  public IncomingDeliveryChannel? IncomingDeliveryChannel { get; init; }
  public ConfidentialityLevel? ConfidentialityLevel { get; init; }
  public Guid? OwnerDepartmentId { get; init; }
  public Guid? SdpCodeId { get; init; }
  public ExternalRecipientType? RecipientType { get; init; }
  /// <summary>
  /// Free text rather than an enum, unlike the other type fields here.
  /// </summary>
  public string? WorkflowActionType { get; init; }
  public Guid? DocumentId { get; init; }
}
