namespace Ebys.Domain.Enums;

/// <summary>
/// Scopes a workflow binding can apply to; Global is the default 0.
/// </summary>
public enum WorkflowBindingScopeType
{
    Global = 0,
    Department = 1,
    OrganizationPosition = 2
}
