namespace Ebys.Application.DTOs;

public enum DocumentHistoryStepState
{
    /// <summary>
    /// Withdrawn is a state of its own, separate from Completed and Pending.
    /// </summary>
    Completed = 1,
    Pending = 2,
    Future = 3,
    Withdrawn = 4,
    /// <summary>
    /// The waiting step being worked on now; later waiting steps are Pending.
    /// </summary>
    Current = 5,
}

public enum DocumentHistoryGraphNodeType
{
    /// <summary>
    /// Node types follow a document's path: created, sent to the flow, then approval and signature
    /// steps.
    /// </summary>
    Created = 1,
    SentToFlow = 2,
    Approval = 3,
    Signature = 4,
    Signatory = Signature
}

public enum DocumentHistoryGraphNodeStatus
{
    /// <summary>
    /// Node status has no Future or Withdrawn value, unlike the step state above.
    /// </summary>
    Completed = 1,
    Pending = 2,
    Rejected = 3,
}
