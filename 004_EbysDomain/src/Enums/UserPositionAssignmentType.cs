/*
 * Position assignment types: Primary (1) or Additional (2).
 */
namespace Ebys.Domain.Enums;

public enum UserPositionAssignmentType
{
    Primary = 1,
    Additional = 2
}
