/*
 * Declares portal widgets: the static list of available widgets, and summary widgets built from
 * dashboard data plus user preferences.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IPortalService
{
    IReadOnlyList<PortalWidgetDefinitionDto> GetAvailableWidgets();
    IReadOnlyList<PortalWidgetDto> BuildSummaryWidgets(DashboardHomeDto dashboard, UserPreferenceDto preferences);
}
