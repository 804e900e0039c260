/*
 * Tests the additional-position workflow against a TestHost. SeedAsync builds a three-level chain
 * of seats and an approval workflow whose steps resolve to the first and second managers above the
 * new seat. RequestAsync files requests as the clerk, ActAsync approves or rejects as the
 * signatory on the generated approval document, and StatusAsync reads the request back. Each test
 * builds its own host, so seeded data is not shared between tests. The lifecycle job is run with
 * explicit times to show when a start or an end takes effect.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

/// <summary>An additional position requested, carried through its approval document, and ended by the lifecycle job.</summary>
public class AdditionalPositionTests
{
    /// <summary>
    /// Seat is the id of the new coordinator seat that every request in these tests targets; the
    /// four people carry the user, user-position and department ids that TestData gave them.
    /// </summary>
    private sealed record Org(TestData.Person Head, TestData.Person Deputy, TestData.Person Ayse, TestData.Person Clerk, Guid Seat);

    /// <summary>
    /// Head ← Deputy ← the new "Koordinatör" seat; the approval profile has the deputy paraph and the
    /// head sign; the clerk (another department) files the requests.
    /// </summary>
    private static async Task<Org> SeedAsync(TestHost host)
    {
        var head = await TestData.AddPersonAsync(host, "Mehmet", "Demir", departmentName: "Strateji");
        var deputy = await TestData.AddPersonAsync(host, "Ali", "Kaya", head.DepartmentId);
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz", head.DepartmentId);
        var clerk = await TestData.AddPersonAsync(host, "Zeynep", "Ak", departmentName: "İnsan Kaynakları");
        using var scope = host.Scope();
        var uow = scope.Get<IUnitOfWork>();
        var deputySeat = (await uow.OrganizationPositions.GetByIdAsync(deputy.OrganizationPositionId))!;
        // Putting the deputy's seat under the head's makes the head the second manager above the
        // new seat, which the level-2 Sign step needs in order to resolve.
        deputySeat.ManagerOrganizationPositionId = head.OrganizationPositionId;
        uow.OrganizationPositions.Update(deputySeat);
        var post = new Position { Name = "Koordinatör", CreatedBy = "seed" };
        var seat = new OrganizationPosition
        {
            Code = "SGB-K", DisplayName = "Strateji Koordinatörü", DepartmentId = head.DepartmentId, PositionId = post.Id,
            ManagerOrganizationPositionId = deputy.OrganizationPositionId, CreatedBy = "seed"
        };
        var workflow = new WorkflowDefinition { OwnerUserId = clerk.UserId, Name = "Ek görev onayı", Purpose = WorkflowPurpose.AdditionalPositionAssignment, CreatedBy = "seed" };
        await uow.Positions.AddAsync(post);
        await uow.OrganizationPositions.AddAsync(seat);
        await uow.WorkflowDefinitions.AddAsync(workflow);
        // RelativeManagerLevel counts upward from the requested seat: level 1 is the deputy's seat
        // and level 2 the head's, as the signatory check in the first test confirms.
        await uow.WorkflowDefinitionSteps.AddAsync(new WorkflowDefinitionStep
        {
            WorkflowDefinitionId = workflow.Id, TargetType = WorkflowStepTargetType.RelativeManager, RelativeManagerLevel = 1,
            SignatoryType = SignatoryType.Proposal, Order = 1, CreatedBy = "seed"
        });
        await uow.WorkflowDefinitionSteps.AddAsync(new WorkflowDefinitionStep
        {
            WorkflowDefinitionId = workflow.Id, TargetType = WorkflowStepTargetType.RelativeManager, RelativeManagerLevel = 2,
            SignatoryType = SignatoryType.Sign, Order = 2, CreatedBy = "seed"
        });
        await uow.WorkflowDefinitionBindings.AddAsync(new WorkflowDefinitionBinding
        {
            WorkflowDefinitionId = workflow.Id, Purpose = WorkflowPurpose.AdditionalPositionAssignment, ScopeType = WorkflowBindingScopeType.Global, CreatedBy = "seed"
        });
        await uow.FormTemplates.AddAsync(new FormTemplate
        {
            Name = "Ek Pozisyon Görevlendirme", OwnerUserId = clerk.UserId, Purpose = FormTemplatePurpose.AdditionalPositionAssignment,
            IsDefaultForPurpose = true, CreatedBy = "seed"
        });
        // Nothing is stored until this call, so all the rows added above are saved together.
        await uow.SaveChangesAsync();
        return new Org(head, deputy, ayse, clerk, seat.Id);
    }

    /// <summary>
    /// The clerk, whose department is outside the chain, files every request. The reason is sent
    /// padded with spaces so the tests can check that it comes back trimmed. draft=true sets
    /// SaveAsDraft, which makes no approval document.
    /// </summary>
    private static async Task<UserPositionSummaryDto> RequestAsync(TestHost host, Org org, Guid userId, DateTime start, DateTime? end, bool draft = false)
    {
        using var scope = host.Scope(org.Clerk.UserId);
        return await scope.Get<IAdditionalPositionService>().CreateAsync(
            new CreateAdditionalPositionDto(userId, org.Seat, start, end, " Proje koordinasyonu ") { SaveAsDraft = draft },
            org.Clerk.UserId, org.Clerk.UserPositionId, "Zeynep Ak");
    }

    /// <summary>
    /// Assert.Single requires exactly one signatory row for this user on the document, so a signer
    /// placed on two steps would fail here; a rejection always carries the reason "Uygun değil".
    /// </summary>
    private static async Task ActAsync(TestHost host, TestData.Person signer, Guid documentId, bool approve)
    {
        using var scope = host.Scope(signer.UserId);
        var step = Assert.Single(await scope.Get<IUnitOfWork>().DocumentSignatories.FindAsync(x => x.DocumentId == documentId && x.UserId == signer.UserId));
        await scope.Get<IWorkflowService>().ProcessActionAsync(new WorkflowActionDto(step.Id, approve, approve ? null : "Uygun değil", null), signer.UserId, signer.Email);
    }

    /// <summary>
    /// Reads through its own scope with no user, so each check sees only what earlier scopes saved.
    /// </summary>
    private static async Task<UserPositionStatus> StatusAsync(TestHost host, Guid id)
    {
        using var scope = host.Scope();
        return (await scope.Get<IAdditionalPositionService>().GetByIdAsync(id))!.Status;
    }

    [Fact]
    public async Task A_requested_position_becomes_active_once_its_document_is_paraphed_and_signed_and_expires_at_its_end()
    {
        using var host = new TestHost();
        var org = await SeedAsync(host);
        // Starting one day back puts the request inside its period once the last signature lands,
        // so it goes straight to Active rather than Approved.
        var end = DateTime.UtcNow.AddDays(30);
        var request = await RequestAsync(host, org, org.Ayse.UserId, DateTime.UtcNow.AddDays(-1), end);

        Assert.Equal(UserPositionStatus.PendingApproval, request.Status);
        // The reason comes back without the padding that RequestAsync adds.
        Assert.Equal(("Proje koordinasyonu", "Ayşe Uzman"), (request.Reason, request.PrimaryPositionName));
        var documentId = request.ApprovalDocumentId!.Value;
        using (var scope = host.Scope())
        {
            var document = (await scope.Get<IUnitOfWork>().Documents.GetByIdAsync(documentId))!;
            Assert.Equal((DocumentStatus.PendingApproval, "Ek görev onayı"), (document.Status, document.WorkflowDefinitionName));
            var steps = (await scope.Get<IUnitOfWork>().DocumentSignatories.FindAsync(x => x.DocumentId == documentId)).OrderBy(x => x.Order);
            // The deputy holds the paraph (Proposal) step and the head the Sign step, in that
            // order.
            Assert.Equal([(org.Deputy.UserPositionId, SignatoryType.Proposal), (org.Head.UserPositionId, SignatoryType.Sign)],
                steps.Select(x => (x.TargetUserPositionId!.Value, x.SignatoryType)));
        }

        await ActAsync(host, org.Deputy, documentId, approve: true);
        // The paraph alone moves the request to InSignatureFlow; only the final signature
        // activates it.
        Assert.Equal(UserPositionStatus.InSignatureFlow, await StatusAsync(host, request.Id));
        await ActAsync(host, org.Head, documentId, approve: true);
        Assert.Equal(UserPositionStatus.Active, await StatusAsync(host, request.Id));

        using (var scope = host.Scope())
        {
            Assert.Contains(await scope.Get<IActivePositionService>().GetSelectableAsync(org.Ayse.UserId), x => x.UserPositionId == request.Id);
            var history = (await scope.Get<IUnitOfWork>().UserPositionStatusHistory.FindAsync(x => x.UserPositionId == request.Id)).OrderBy(x => x.OccurredAtUtc).ToList();
            // Submitted and WaitingApprovalNumber are recorded before CreateAsync returns
            // PendingApproval, so this one request leaves five history rows.
            Assert.Equal([UserPositionStatus.Submitted, UserPositionStatus.WaitingApprovalNumber, UserPositionStatus.PendingApproval, UserPositionStatus.InSignatureFlow, UserPositionStatus.Active],
                history.Select(x => x.ToStatus));

            var lifecycle = scope.Get<IAdditionalPositionLifecycleService>();
            // The job counts the end as due at the end time itself: one minute earlier it
            // processes nothing, and at the end it expires exactly this one request.
            Assert.Equal(0, await lifecycle.ProcessDueAsync(end.AddMinutes(-1)));
            Assert.Equal(1, await lifecycle.ProcessDueAsync(end));
        }
        Assert.Equal(UserPositionStatus.Expired, await StatusAsync(host, request.Id));
    }

    [Fact]
    public async Task Refused_requests_a_rejected_document_and_a_future_start_follow_their_own_paths()
    {
        using var host = new TestHost();
        var org = await SeedAsync(host);
        var start = DateTime.UtcNow.AddDays(10);

        // The deputy may not approve a position of his own chain, and a draft makes no document.
        var own = await Assert.ThrowsAsync<InvalidOperationException>(() => RequestAsync(host, org, org.Deputy.UserId, start, null));
        Assert.Equal("Ek pozisyon atanan kullanıcı kendi görevlendirmesini onaylayamaz.", own.Message);
        var draft = await RequestAsync(host, org, org.Ayse.UserId, start, start.AddDays(5), draft: true);
        Assert.Equal((UserPositionStatus.Draft, (Guid?)null), (draft.Status, draft.ApprovalDocumentId));
        // The draft still holds the seat: a request starting one day later with no end overlaps
        // the draft's five-day range and is refused.
        var overlap = await Assert.ThrowsAsync<InvalidOperationException>(() => RequestAsync(host, org, org.Ayse.UserId, start.AddDays(1), null));
        Assert.Equal("Seçilen organizasyon pozisyonunda tarih aralığı çakışan bir atama var.", overlap.Message);
        // Cancelling the draft frees the seat, which the next request depends on.
        using (var scope = host.Scope(org.Clerk.UserId))
            await scope.Get<IAdditionalPositionService>().CancelAsync(draft.Id, org.Clerk.UserId, null, "Zeynep Ak");
        Assert.Equal(UserPositionStatus.Cancelled, await StatusAsync(host, draft.Id));

        // A rejection at the first step ends the request as Rejected without the head ever acting.
        var rejected = await RequestAsync(host, org, org.Ayse.UserId, start, null);
        await ActAsync(host, org.Deputy, rejected.ApprovalDocumentId!.Value, approve: false);
        Assert.Equal(UserPositionStatus.Rejected, await StatusAsync(host, rejected.Id));

        // After a rejection the seat is free again; a future start waits as Approved until the job starts it.
        var later = await RequestAsync(host, org, org.Ayse.UserId, start, null);
        await ActAsync(host, org.Deputy, later.ApprovalDocumentId!.Value, approve: true);
        await ActAsync(host, org.Head, later.ApprovalDocumentId!.Value, approve: true);
        // With the start ten days ahead, both signatures leave the request Approved, not Active.
        Assert.Equal(UserPositionStatus.Approved, await StatusAsync(host, later.Id));
        using (var scope = host.Scope())
            Assert.Equal(1, await scope.Get<IAdditionalPositionLifecycleService>().ProcessDueAsync(start));
        Assert.Equal(UserPositionStatus.Active, await StatusAsync(host, later.Id));
    }
}
