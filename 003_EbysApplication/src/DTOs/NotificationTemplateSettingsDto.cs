/*
 * Supplies editable default subject and HTML notification templates. Their double-brace tokens,
 * such as {{EventName}} and {{DocumentLink}}, mark the values to fill in.
 */
namespace Ebys.Application.DTOs;

public record NotificationTemplateSettingsDto
{
    public string SubjectTemplate { get; set; } = "EBYS Bildirim - {{EventName}}";
    public string HtmlTemplate { get; set; } = "<p>Sayın ilgili,</p><p><strong>{{DocumentNumber}}</strong> numaralı <strong>{{Subject}}</strong> konulu evrak için <strong>{{EventName}}</strong> işlemi gerçekleşti.</p><p>{{Message}}</p><p><a href=\"{{DocumentLink}}\">Belgeyi görüntüleyin</a></p>";
}
