/*
 * Automation trigger events 1 to 4 with aliases; IncomingDispatched has two,
 * IncomingDocumentDistributed and DocumentRouted, and WorkflowStepCompleted has two, so each group
 * of three names shares one value.
 */
namespace Ebys.Domain.Enums;

public enum AutomationTriggerType
{
    DraftDefaultsRequested = 1,
    IncomingRegistered = 2,
    IncomingDispatched = 3,
    WorkflowStepCompleted = 4,
    DocumentDraftCreated = DraftDefaultsRequested,
    IncomingDocumentCreated = IncomingRegistered,
    IncomingDocumentDistributed = IncomingDispatched,
    DocumentRouted = IncomingDispatched,
    WorkflowActionCompleted = WorkflowStepCompleted,
    AfterDocumentWorkflowAction = WorkflowStepCompleted
}
