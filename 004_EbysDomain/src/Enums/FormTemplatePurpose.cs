/*
 * Purposes a form template can serve; General is the default 0.
 */
namespace Ebys.Domain.Enums;

public enum FormTemplatePurpose
{
    General = 0,
    AdditionalPositionAssignment = 1,
    ProxyAssignment = 2
}
