/*
 * Tests the collaboration services (calendar, notes, messages, tasks, attachments and portal
 * widgets) with three seeded users, two in one department and one in another. Each test opens a
 * scope as the acting user. When one user creates something that another then reads, the creating
 * scope sits in its own using block and is disposed first. The tests fix visibility rules,
 * ordering, counts, trimming of input, and the rule that a refused request leaves no rows behind.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using FluentValidation;

namespace Ebys.Tests;

/// <summary>Calendar, notes, messages, tasks, their attachments and the portal, as one department's users use them.</summary>
public class CollaborationTests
{
    /// <summary>
    /// The three seeded users built by SeedAsync, two sharing a department and the third in
    /// another.
    /// </summary>
    private sealed record Team(TestData.Person Ayse, TestData.Person Burak, TestData.Person Cem);

    [Fact]
    public async Task Agenda_lists_the_users_entry_in_the_range_but_not_a_colleagues_personal_one()
    {
        using var host = new TestHost();
        var team = await SeedAsync(host);
        // A week ahead in local time, because calendar entries are placed by day.
        var day = DateTime.Today.AddDays(7);
        // The colleague's personal entry on the same day is created first, so the agenda below has
        // to leave it out.
        using (var burak = host.Scope(team.Burak.UserId))
            await burak.Get<ICalendarService>().CreateAsync(Entry("Burak'ın randevusu", day), team.Burak.UserId, "Burak Demir", false);
        using var scope = host.Scope(team.Ayse.UserId);
        var calendar = scope.Get<ICalendarService>();

        // Padded with spaces to show trimming. The 14:00 time keeps the entry inside the queried
        // range.
        var mine = await calendar.CreateAsync(Entry("  Bütçe toplantısı ", day) with { EntryTime = TimeSpan.FromHours(14) }, team.Ayse.UserId, "Ayşe Yılmaz", false);
        // The range from the day before to the day after contains both entries, yet only the
        // user's own is returned.
        var agenda = await calendar.GetAgendaAsync(new CalendarQueryDto(day.AddDays(-1), day.AddDays(1)), team.Ayse.UserId, false);

        var item = Assert.Single(agenda);
        Assert.Equal(mine.Id, item.Id);
        Assert.Equal("Bütçe toplantısı", item.Title);
        // The service reports this calendar entry with the Task item type, and the test pins that
        // value.
        Assert.Equal(CalendarAgendaItemType.Task, item.ItemType);
        Assert.True(item.CanEdit);
        // A range starting the day after the entry's day does not include the entry.
        Assert.Empty(await calendar.GetAgendaAsync(new CalendarQueryDto(day.AddDays(1), day.AddDays(3)), team.Ayse.UserId, false));
    }

    [Fact]
    public async Task A_pinned_note_is_listed_before_a_newer_one()
    {
        using var host = new TestHost();
        var team = await SeedAsync(host);
        using var scope = host.Scope(team.Ayse.UserId);
        var notes = scope.Get<INoteService>();
        var id = team.Ayse.UserId;

        // The first note is pinned through one TogglePinAsync call. The second note is created
        // later and stays unpinned, yet it is listed after the pinned one.
        var pinned = await notes.CreateAsync(new CreateQuickNoteDto("Telefonlar", "Dahili 1234", ScheduleScopeType.Personal), id, "Ayşe Yılmaz", false);
        await notes.TogglePinAsync(pinned.Id, id, "Ayşe Yılmaz", false);
        await notes.CreateAsync(new CreateQuickNoteDto("Yeni not", "Sonra yazıldı", ScheduleScopeType.Personal), id, "Ayşe Yılmaz", false);

        var list = await notes.GetNotesAsync(new NoteQueryDto(), id, false);
        Assert.Equal(["Telefonlar", "Yeni not"], list.Select(x => x.Title));
        Assert.True(list[0].IsPinned);
        Assert.Equal(pinned.Id, Assert.Single(await notes.GetPinnedNotesAsync(id, false)).Id);
    }

    [Fact]
    public async Task A_sent_message_counts_as_unread_for_the_recipient_until_read()
    {
        using var host = new TestHost();
        var team = await SeedAsync(host);
        using (var ayse = host.Scope(team.Ayse.UserId))
            await ayse.Get<IMessagingService>().CreateAsync(new CreateInternalMessageDto("Toplantı", "Yarın 10:00'da") { UserIds = [team.Burak.UserId] }, team.Ayse.UserId, "Ayşe Yılmaz");
        using var scope = host.Scope(team.Burak.UserId);
        var messaging = scope.Get<IMessagingService>();

        // The unread summary carries the body and the sender's display name as given when sending.
        var unread = Assert.Single(await messaging.GetUnreadSummaryAsync(team.Burak.UserId));
        Assert.Equal("Yarın 10:00'da", unread.Body);
        Assert.Equal("Ayşe Yılmaz", unread.SenderDisplayName);
        Assert.Equal(1, (await messaging.GetHeaderSummaryAsync(team.Burak.UserId)).UnreadCount);
        // A third user who is not the recipient cannot mark this recipient row as read.
        await Assert.ThrowsAsync<InvalidOperationException>(() => messaging.MarkReadAsync(unread.RecipientId, team.Cem.UserId, "Cem Kaya"));

        await messaging.MarkReadAsync(unread.RecipientId, team.Burak.UserId, "Burak Demir");

        Assert.Empty(await messaging.GetUnreadSummaryAsync(team.Burak.UserId));
        // After the recipient reads the message, the sender's sent list shows a ReadCount of 1.
        Assert.Equal(1, Assert.Single(await messaging.GetSentAsync(team.Ayse.UserId)).ReadCount);
    }

    [Fact]
    public async Task A_task_is_completed_once_every_assignee_has_completed_it()
    {
        using var host = new TestHost();
        var team = await SeedAsync(host);
        // One task with two assignees. It completes only when both assignments are done.
        using (var ayse = host.Scope(team.Ayse.UserId))
            await ayse.Get<ITaskService>().CreateAsync(new CreateWorkTaskDto("Envanter sayımı", "", DateTime.UtcNow.AddDays(2)) { UserIds = [team.Burak.UserId, team.Cem.UserId] }, team.Ayse.UserId, "Ayşe Yılmaz");
        using var scope = host.Scope();
        var tasks = scope.Get<ITaskService>();
        // Looks up the user's single pending task and completes their own assignment on it. Single
        // fails if the user has more or fewer than one pending task.
        async Task CompleteAsync(Guid userId) =>
            await tasks.MarkCompletedAsync((await tasks.GetPendingSummaryAsync(userId)).Single().CurrentUserAssignmentId!.Value, userId, "test");

        await CompleteAsync(team.Burak.UserId);
        var half = Assert.Single(await tasks.GetCreatedAsync(team.Ayse.UserId));
        // With one of two assignments done, the task stays Open and counts 1 of 2. The completing
        // user no longer sees it as pending.
        Assert.Equal((WorkTaskStatus.Open, 1, 2), (half.Status, half.CompletedAssignmentCount, half.AssignmentCount));
        Assert.Empty(await tasks.GetPendingSummaryAsync(team.Burak.UserId));

        await CompleteAsync(team.Cem.UserId);
        var done = Assert.Single(await tasks.GetCreatedAsync(team.Ayse.UserId));
        Assert.Equal((WorkTaskStatus.Completed, 2), (done.Status, done.CompletedAssignmentCount));
    }

    [Fact]
    public async Task A_recurring_task_whose_department_has_emptied_gets_no_copy_and_its_schedule_moves_on()
    {
        using var host = new TestHost();
        var team = await SeedAsync(host);
        using var scope = host.Scope(team.Ayse.UserId);
        var tasks = scope.Get<ITaskService>();
        // A weekly task aimed at the third user's department. That user is then moved to the first
        // department, which leaves the target department with no members.
        var weekly = await tasks.CreateAsync(new CreateWorkTaskDto("Haftalık kasa sayımı", "", DateTime.UtcNow.AddDays(1)) { RecurrenceType = "Weekly", DepartmentIds = [team.Cem.DepartmentId] }, team.Ayse.UserId, "Ayşe Yılmaz");
        var uow = scope.Get<IUnitOfWork>();
        var cem = (await uow.Users.GetByIdAsync(team.Cem.UserId))!;
        cem.DepartmentId = team.Ayse.DepartmentId;
        uow.Users.Update(cem);
        await uow.SaveChangesAsync();

        // Generating up to eight days ahead creates no copy, because the department has nobody to
        // assign.
        Assert.Equal(0, await tasks.GenerateRecurringAsync(DateTime.UtcNow.AddDays(8), "zamanlayıcı"));
        // The schedule still moves past the generation date, so the empty department does not make
        // the same occurrence be retried.
        Assert.True((await uow.WorkTasks.GetByIdAsync(weekly.Id))!.NextOccurrenceUtc > DateTime.UtcNow.AddDays(8));
    }

    [Fact]
    public async Task A_file_sent_with_a_message_is_downloaded_by_the_recipient_and_refused_to_others()
    {
        using var host = new TestHost();
        var team = await SeedAsync(host);
        // Arbitrary short content, compared byte for byte after download.
        byte[] content = [0x25, 0x50, 0x44, 0x46, 0x2D, 1, 2, 3];
        Guid attachmentId;
        using (var ayse = host.Scope(team.Ayse.UserId))
        {
            var sent = await ayse.Get<IMessagingService>().CreateAsync(new CreateInternalMessageDto("Rapor", "Ektedir.")
            {
                UserIds = [team.Burak.UserId], Uploads = [new CollaborationUploadDto("rapor.pdf", "application/pdf", content)]
            }, team.Ayse.UserId, "Ayşe Yılmaz");
            // The attachment id is captured inside the sender's scope and used after that scope is
            // disposed.
            attachmentId = Assert.Single(sent.Attachments).Id;
        }
        using var scope = host.Scope();
        var attachments = scope.Get<ICollaborationAttachmentService>();

        // This scope has no user. Access is decided by the user id passed to DownloadAsync.
        var download = await attachments.DownloadAsync(attachmentId, team.Burak.UserId);

        Assert.Equal(content, download.Content);
        Assert.Equal(("rapor.pdf", "application/pdf"), (download.FileName, download.ContentType));
        // The third user received no message, so the download is refused with
        // UnauthorizedAccessException.
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => attachments.DownloadAsync(attachmentId, team.Cem.UserId));
    }

    [Fact]
    public async Task Portal_widgets_follow_the_users_saved_choice_with_the_dashboard_counts()
    {
        using var host = new TestHost();
        var team = await SeedAsync(host);
        using var scope = host.Scope(team.Ayse.UserId);
        var preferences = scope.Get<IUserPreferenceService>();
        // The saved keys include an unknown key, one with a leading space and a duplicate. The
        // expected widgets show that unknown keys are dropped, keys are trimmed, duplicates are
        // removed and the saved order is kept.
        await preferences.SaveAsync(team.Ayse.UserId, new SaveUserPreferenceDto { PortalWidgetKeys = ["unreadMessages", "bilinmeyen", " pinnedNotes", "unreadMessages"] }, "Ayşe Yılmaz");
        // The counts that become widget values: 3 unread messages and 2 pinned notes, as the
        // assertion reads them.
        var dashboard = new DashboardHomeDto(4, 0, 2, 0, 1, 3, [], [], [], [], [], []);

        var widgets = scope.Get<IPortalService>().BuildSummaryWidgets(dashboard, await preferences.GetAsync(team.Ayse.UserId));

        Assert.Equal([("unreadMessages", "3", "/Messages"), ("pinnedNotes", "2", "/Notes")], widgets.Select(x => (x.Key, x.Value, x.LinkUrl)));
    }

    [Fact]
    public async Task Collaboration_requests_that_break_a_rule_are_refused_and_store_nothing()
    {
        using var host = new TestHost();
        var team = await SeedAsync(host);
        using var scope = host.Scope(team.Ayse.UserId);
        var id = team.Ayse.UserId;
        var day = DateTime.Today.AddDays(3);

        // The validator is resolved and called directly; it reports an empty title against the
        // Title property.
        var invalid = await scope.Get<IValidator<CreateCalendarEntryDto>>().ValidateAsync(Entry("", day));
        Assert.Contains(invalid.Errors, e => e.PropertyName == nameof(CreateCalendarEntryDto.Title));
        var calendar = scope.Get<ICalendarService>();
        // A department-scoped entry is refused for a user called with canEditInstitution false.
        await Assert.ThrowsAsync<InvalidOperationException>(() => calendar.CreateAsync(Entry("Birim toplantısı", day) with { Scope = ScheduleScopeType.Department }, id, "Ayşe Yılmaz", false));
        // A reminder set to a time after the start of the entry's day is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => calendar.CreateAsync(Entry("Geç hatırlatma", day) with { ReminderAt = day.AddHours(10) }, id, "Ayşe Yılmaz", false));
        // A task with neither users nor departments as targets is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => scope.Get<ITaskService>().CreateAsync(new CreateWorkTaskDto("Hedefsiz", "", day), id, "Ayşe Yılmaz"));
        var messaging = scope.Get<IMessagingService>();
        // A message whose only recipient is the sender is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => messaging.CreateAsync(new CreateInternalMessageDto("Kendime", "Not") { UserIds = [id] }, id, "Ayşe Yılmaz"));
        // An attachment with an .exe name and a generic binary type is refused along with its
        // message.
        await Assert.ThrowsAsync<InvalidOperationException>(() => messaging.CreateAsync(new CreateInternalMessageDto("Ek", "Dosya")
        {
            UserIds = [team.Burak.UserId], Uploads = [new CollaborationUploadDto("kur.exe", "application/octet-stream", [1, 2])]
        }, id, "Ayşe Yılmaz"));

        // A fresh scope checks that none of the refused calls above left an entry, task, message
        // or attachment row.
        using var check = host.Scope();
        var uow = check.Get<IUnitOfWork>();
        Assert.Empty(await uow.CalendarEntries.GetAllAsync());
        Assert.Empty(await uow.WorkTasks.GetAllAsync());
        Assert.Empty(await uow.InternalMessages.GetAllAsync());
        Assert.Empty(await uow.CollaborationAttachments.GetAllAsync());
    }

    /// <summary>
    /// A personal entry on the given day with no time, and with Color set to an empty string.
    /// </summary>
    private static CreateCalendarEntryDto Entry(string title, DateTime day) =>
        new(title, null, day, null, null, ScheduleScopeType.Personal) { Color = "" };

    /// <summary>Ayşe and Burak in Yazı İşleri, Cem in Muhasebe.</summary>
    private static async Task<Team> SeedAsync(TestHost host)
    {
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var burak = await TestData.AddPersonAsync(host, "Burak", "Demir", ayse.DepartmentId);
        // Without a department id, the third user is placed in a separately named department.
        var cem = await TestData.AddPersonAsync(host, "Cem", "Kaya", departmentName: "Muhasebe");
        return new Team(ayse, burak, cem);
    }
}
