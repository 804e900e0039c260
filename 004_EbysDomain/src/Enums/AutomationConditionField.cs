/*
 * Fields an automation condition can test; OwnerDepartmentId and SdpCodeId are aliases of
 * OwnerDepartment (6) and SdpCode (7).
 */
namespace Ebys.Domain.Enums;

public enum AutomationConditionField
{
    DocumentType = 1,
    Subject = 2,
    IncomingSource = 3,
    IncomingDeliveryChannel = 4,
    ConfidentialityLevel = 5,
    OwnerDepartment = 6,
    SdpCode = 7,
    RecipientType = 8,
    WorkflowActionType = 9,
    OwnerDepartmentId = OwnerDepartment,
    SdpCodeId = SdpCode
}
