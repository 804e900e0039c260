/*
 * Checks that creating a work task mails the assignee through the SMTP settings saved in system
 * settings. A local SmtpSink on a free port writes each received message to a temporary folder.
 * With sending enabled, exactly one message must arrive with the expected envelope and decoded
 * subject, and no TaskEmailFailed audit entry may exist. With sending disabled, the task is still
 * created, no file appears, and exactly one such entry is written. DecodedSubject and DecodeQ turn
 * the raw Subject header back into text for comparison.
 */
using System.Text;
using System.Text.RegularExpressions;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;
using Ebys.Stubs;

namespace Ebys.Tests;

public class NotificationEmailTests
{
    [Fact]
    public async Task Task_assignment_mails_the_assignee_through_the_configured_smtp_server()
    {
        var mailFolder = Directory.CreateTempSubdirectory("ebys-mail-").FullName;
        // Port 0 lets the sink take a free port, read back through sink.Port for the settings.
        await using var sink = new SmtpSink(mailFolder, port: 0);
        var settings = new EmailSenderSettingsDto
        {
            IsEnabled = true, SmtpHost = "127.0.0.1", SmtpPort = sink.Port, EnableSsl = false,
            UserName = "ebys", Password = "gizli", FromAddress = "ebys@kurum.gov.tr", FromName = "EBYS"
        };
        using var host = new TestHost();
        var (creatorId, assigneeId) = await SeedUsersAsync(host);
        // Settings are saved in a separate scope opened without a user, before the creator's scope
        // is opened.
        using (var admin = host.Scope())
            await admin.Get<ISystemSettingService>().SaveEmailSenderSettingsAsync(settings, null, "admin");
        using var scope = host.Scope(creatorId);

        await scope.Get<ITaskService>().CreateAsync(
            new CreateWorkTaskDto("Bütçe raporu", "Ek-1 doldurulacak", DateTime.UtcNow.AddDays(3)) { UserIds = [assigneeId] }, creatorId, "Ali Veli");

        var mail = await File.ReadAllTextAsync(Assert.Single(Directory.GetFiles(mailFolder, "*.eml")));
        // The sink records the SMTP envelope as X-Sink-To and X-Sink-From headers, so these check
        // the recipient and sender the client used.
        Assert.Contains("X-Sink-To: ayse@kurum.gov.tr", mail);
        Assert.Contains("X-Sink-From: ebys@kurum.gov.tr", mail);
        Assert.Equal("Yeni görev: Bütçe raporu", DecodedSubject(mail));
        Assert.Empty(await scope.Get<IAuditService>().SearchAsync(new AuditQueryDto { Action = "TaskEmailFailed" }));
        Directory.Delete(mailFolder, true);
    }

    [Fact]
    public async Task With_email_disabled_nothing_is_sent_and_the_task_records_a_failed_send()
    {
        var mailFolder = Directory.CreateTempSubdirectory("ebys-mail-").FullName;
        await using var sink = new SmtpSink(mailFolder, port: 0);
        var settings = new EmailSenderSettingsDto { IsEnabled = false, SmtpHost = "127.0.0.1", SmtpPort = sink.Port, EnableSsl = false, FromAddress = "ebys@kurum.gov.tr" };
        using var host = new TestHost();
        var (creatorId, assigneeId) = await SeedUsersAsync(host);
        using (var admin = host.Scope())
            await admin.Get<ISystemSettingService>().SaveEmailSenderSettingsAsync(settings, null, "admin");
        using var scope = host.Scope(creatorId);

        var task = await scope.Get<ITaskService>().CreateAsync(
            new CreateWorkTaskDto("Bütçe raporu", "", DateTime.UtcNow.AddDays(3)) { UserIds = [assigneeId] }, creatorId, "Ali Veli");

        Assert.NotEqual(Guid.Empty, task.Id);
        Assert.Empty(Directory.GetFiles(mailFolder));
        Assert.Single(await scope.Get<IAuditService>().SearchAsync(new AuditQueryDto { Action = "TaskEmailFailed" }));
        Directory.Delete(mailFolder, true);
    }

    private static async Task<(Guid CreatorId, Guid AssigneeId)> SeedUsersAsync(TestHost host)
    {
        using var scope = host.Scope();
        var uow = scope.Get<IUnitOfWork>();
        var creator = new User { FirstName = "Ali", LastName = "Veli", Email = "ali@kurum.gov.tr", CreatedBy = "seed" };
        var assignee = new User { FirstName = "Ayşe", LastName = "Kaya", Email = "ayse@kurum.gov.tr", CreatedBy = "seed" };
        await uow.Users.AddAsync(creator);
        await uow.Users.AddAsync(assignee);
        await uow.SaveChangesAsync();
        return (creator.Id, assignee.Id);
    }

    /// <summary>The Subject header, unfolded, with its RFC 2047 encoded words decoded.</summary>
    internal static string DecodedSubject(string mail)
    {
        // Multiline lets ^ match at any line start. The group takes the Subject line plus any
        // continuation lines beginning with a space or tab, keeping the CRLFs between them. A
        // missing header yields an empty string.
        var header = Regex.Match(mail, @"^Subject: (.*(?:\r\n[ \t].*)*)", RegexOptions.Multiline).Groups[1].Value;
        // Only UTF-8 encoded words are matched, and they are concatenated directly, so text and
        // whitespace between them are dropped.
        var words = Regex.Matches(header, @"=\?utf-8\?([BQ])\?([^?]*)\?=", RegexOptions.IgnoreCase);
        // A subject with no encoded word is returned as plain trimmed text.
        if (words.Count == 0) return header.Trim();
        return string.Concat(words.Select(w => w.Groups[1].Value.ToUpperInvariant() == "B"
            ? Encoding.UTF8.GetString(Convert.FromBase64String(w.Groups[2].Value))
            : Encoding.UTF8.GetString(DecodeQ(w.Groups[2].Value))));
    }

    /// <summary>
    /// Q decoding turns =XX into that hex byte and _ into a space; other characters pass through as
    /// their low byte. For example, =C3=BC yields the bytes C3 BC. An = with fewer than two
    /// characters after it stays literal.
    /// </summary>
    private static byte[] DecodeQ(string text)
    {
        var bytes = new List<byte>();
        for (var i = 0; i < text.Length; i++)
            if (text[i] == '=' && i + 2 < text.Length) { bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16)); i += 2; }
            else bytes.Add(text[i] == '_' ? (byte)' ' : (byte)text[i]);
        return [.. bytes];
    }
}
