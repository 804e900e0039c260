namespace Ebys.Domain.Enums;

/// <summary>
/// Workflow purposes 0 to 2; GorevAtama is an alias of GeneralDocument (0).
/// </summary>
public enum WorkflowPurpose
{
    GeneralDocument = 0,
    AdditionalPositionAssignment = 1,
    ProxyAssignment = 2,
    GorevAtama = GeneralDocument
}
