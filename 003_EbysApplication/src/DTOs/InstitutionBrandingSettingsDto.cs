/*
 * Carries two optional logo paths, one for the login screen and one for the sidebar.
 */
namespace Ebys.Application.DTOs;

public record InstitutionBrandingSettingsDto
{
    public string? LoginLogoPath { get; set; }
    public string? SidebarLogoPath { get; set; }
}
