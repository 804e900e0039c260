/*
 * Declares the reporting queries. Dashboard statistics are computed for a user id. The document,
 * workflow action, outgoing delivery and document usage reports each take a filter DTO.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IReportService
{
    Task<DashboardStatsDto> GetDashboardStatsAsync(Guid userId);
    Task<IEnumerable<DocumentReportItemDto>> GetDocumentReportAsync(DocumentReportFilterDto filter);
    /// <summary>
    /// Takes no filter or user argument, unlike the other report queries.
    /// </summary>
    Task<IEnumerable<UserActivityDto>> GetUserActivityReportAsync();
    Task<IEnumerable<WorkflowActionReportItemDto>> GetWorkflowActionReportAsync(WorkflowActionReportFilterDto filter);
    Task<IEnumerable<OutgoingDeliveryReportItemDto>> GetOutgoingDeliveryReportAsync(OutgoingDeliveryReportFilterDto filter);
    Task<IEnumerable<DocumentUsageReportItemDto>> GetDocumentUsageReportAsync(DocumentUsageReportFilterDto filter);
}
