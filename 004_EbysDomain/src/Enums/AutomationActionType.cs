/*
 * Eight automation actions numbered 1 to 8 with aliases; ApplyApprovalPreset and ApprovalFlow both
 * equal ApplyApprovalFlowPreset (1), and ApplyDistributionPreset and Distribution both equal 2, so
 * these cannot be told apart once stored.
 */
namespace Ebys.Domain.Enums;

public enum AutomationActionType
{
    ApplyApprovalFlowPreset = 1,
    ApplyDistributionPlanPreset = 2,
    ApplyComposePreset = 3,
    ApplyContentTemplate = 4,
    SendEmailNotification = 5,
    SendSmsNotification = 6,
    SendInAppNotification = 7,
    CreateIncomingRoute = 8,
    ApplyApprovalPreset = ApplyApprovalFlowPreset,
    ApprovalFlow = ApplyApprovalFlowPreset,
    ApplyDistributionPreset = ApplyDistributionPlanPreset,
    Distribution = ApplyDistributionPlanPreset,
    DocumentCompose = ApplyComposePreset,
    Template = ApplyContentTemplate,
    SendEmail = SendEmailNotification,
    SendSms = SendSmsNotification,
    SendNotification = SendInAppNotification
}
