namespace Ebys.Domain.Enums;

/// <summary>
/// Workflow step target kinds 0 to 3; DirectUser is an alias of User.
/// </summary>
public enum WorkflowStepTargetType
{
    User = 0,
    UserPosition = 1,
    OrganizationPosition = 2,
    RelativeManager = 3,
    DirectUser = User
}
