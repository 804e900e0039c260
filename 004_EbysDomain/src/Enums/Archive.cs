/*
 * Status enums for archive AI jobs and suggestions, each starting at zero.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveAiJobStatus { Queued = 0, Processing = 1, Completed = 2, Failed = 3, Cancelled = 4 }
public enum ArchiveAiSuggestionDecision { Pending = 0, Accepted = 1, Rejected = 2 }
