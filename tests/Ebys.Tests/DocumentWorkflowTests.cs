/*
 * Tests that take drafts and incoming documents through the approval and routing flow of
 * IWorkflowService. Each acting user works in their own scope, so a test switches scopes between
 * owner, signer and others to check who may act. Inboxes, signatory rows and artifacts are read
 * back through helper methods that open fresh scopes. Signatory rows from SignatoriesAsync supply
 * the ids that ProcessActionAsync and ForwardAsync take as steps. Artifacts ordered by revision
 * show which stages of a document were recorded.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

/// <summary>A draft through the approval flow: submit, inbox, approve or reject, withdraw; incoming routing.</summary>
public class DocumentWorkflowTests : IDisposable
{
    /// <summary>
    /// A separate host per test instance, released in Dispose.
    /// </summary>
    private readonly TestHost _host = new();

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task Signatory_approves_a_submitted_draft_and_history_artifacts_and_processed_list_show_it()
    {
        var (owner, signer, other) = await PeopleAsync();
        // One Signature step at order 1 for the signer.
        var draft = await DraftAsync(owner.UserId, signer.UserId);

        // Submission returns the document already in PendingApproval.
        using (var scope = _host.Scope(owner.UserId))
            Assert.Equal(DocumentStatus.PendingApproval, (await scope.Get<IWorkflowService>().SendForApprovalAsync(draft.Id, "ayse")).Status);

        // The signer's inbox holds exactly one item for the draft after submission.
        var item = Assert.Single(await InboxAsync(signer.UserId), x => x.DocumentId == draft.Id);
        // The single signatory row's id is what ProcessActionAsync takes as the step to act on.
        var signatoryId = (await SignatoriesAsync(draft.Id)).Single().Id;
        // A third person acting on the signer's step is refused with UnauthorizedAccessException,
        // not InvalidOperationException.
        using (var scope = _host.Scope(other.UserId))
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => scope.Get<IWorkflowService>()
                .ProcessActionAsync(new WorkflowActionDto(signatoryId, true, null, "uygun"), other.UserId, "cem"));

        DocumentDto approved;
        // Approving the only step finishes the flow, so the returned document is Approved.
        using (var scope = _host.Scope(signer.UserId))
            approved = await scope.Get<IWorkflowService>().ProcessActionAsync(new WorkflowActionDto(signatoryId, true, null, "uygun"), signer.UserId, "burak");

        Assert.Equal(DocumentStatus.Approved, approved.Status);
        Assert.DoesNotContain(await InboxAsync(signer.UserId), x => x.DocumentId == draft.Id);
        var artifacts = await ArtifactsAsync(draft.Id);
        // Ordered by RevisionNumber, the artifacts are one written on submission and one on
        // approval.
        Assert.Equal([DocumentArtifactKind.Submitted, DocumentArtifactKind.Approved], artifacts.Select(x => x.ArtifactKind));
        // The approval artifact's bytes read as UTF-8 text that contains the subject.
        Assert.Contains("Bilgi talebi", System.Text.Encoding.UTF8.GetString(artifacts[1].FileContent));
        // Sha256Hash holds the hex SHA-256 of FileContent; the comparison ignores case, so upper-
        // and lower-case hex both pass.
        Assert.Equal(Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(artifacts[1].FileContent)), artifacts[1].Sha256Hash, ignoreCase: true);
        using (var scope = _host.Scope(owner.UserId))
        {
            var history = await scope.Get<IWorkflowService>().GetDocumentHistoryAsync(draft.Id, owner.UserId);
            // History titles record the submission and the approval, the latter with the note
            // passed as the last WorkflowActionDto argument.
            Assert.Contains(history.TimelineItems, x => x.Title == "Akışa gönderildi");
            Assert.Contains(history.TimelineItems, x => x.Title == "Onay verildi" && x.Note == "uygun");
        }
        using (var scope = _host.Scope(signer.UserId))
            Assert.Contains(await scope.Get<IWorkflowService>().GetProcessedItemsAsync(signer.UserId), x => x.DocumentId == draft.Id);
    }

    [Fact]
    public async Task Rejection_returns_the_document_to_the_owner_and_cannot_be_decided_twice()
    {
        var (owner, signer, _) = await PeopleAsync();
        var draft = await DraftAsync(owner.UserId, signer.UserId);
        using (var scope = _host.Scope(owner.UserId))
            await scope.Get<IWorkflowService>().SendForApprovalAsync(draft.Id, "ayse");
        var signatoryId = (await SignatoriesAsync(draft.Id)).Single().Id;

        using var act = _host.Scope(signer.UserId);
        var workflow = act.Get<IWorkflowService>();
        // Rejection passes false, with the reason in the third argument.
        var rejected = await workflow.ProcessActionAsync(new WorkflowActionDto(signatoryId, false, "Eksik ek", null), signer.UserId, "burak");
        // A step that has been decided cannot be acted on again; the later approve attempt throws.
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            workflow.ProcessActionAsync(new WorkflowActionDto(signatoryId, true, null, null), signer.UserId, "burak"));

        Assert.Equal(DocumentStatus.Rejected, rejected.Status);
        Assert.Contains(DocumentArtifactKind.Rejected, (await ArtifactsAsync(draft.Id)).Select(x => x.ArtifactKind));
        // The rejected document comes back to the owner's inbox.
        Assert.Contains(await InboxAsync(owner.UserId), x => x.DocumentId == draft.Id);
    }

    [Fact]
    public async Task Only_the_owner_withdraws_and_only_before_anyone_acted()
    {
        var (owner, signer, _) = await PeopleAsync();
        var draft = await DraftAsync(owner.UserId, signer.UserId);
        using var scope = _host.Scope(owner.UserId);
        var workflow = scope.Get<IWorkflowService>();
        // A draft that was never submitted cannot be withdrawn.
        Assert.False(await workflow.CanWithdrawDocumentAsync(draft.Id, owner.UserId));
        await workflow.SendForApprovalAsync(draft.Id, "ayse");

        // After submission only the owner may withdraw: the signer's check is false and the
        // signer's attempt throws UnauthorizedAccessException, while the owner is allowed because
        // nobody has acted yet.
        Assert.False(await workflow.CanWithdrawDocumentAsync(draft.Id, signer.UserId));
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => workflow.WithdrawDocumentAsync(draft.Id, signer.UserId, "burak"));
        Assert.True(await workflow.CanWithdrawDocumentAsync(draft.Id, owner.UserId));
        await workflow.WithdrawDocumentAsync(draft.Id, owner.UserId, "ayse");

        // Withdrawal leaves the document Withdrawn and removes the step from the signer's inbox.
        Assert.Equal(DocumentStatus.Withdrawn, (await scope.Get<IDocumentService>().GetByIdAsync(draft.Id)).Status);
        Assert.DoesNotContain(await InboxAsync(signer.UserId), x => x.DocumentId == draft.Id);
    }

    [Fact]
    public async Task Incoming_document_dispatched_then_forwarded_reaches_each_targets_inbox()
    {
        var (clerk, head, expert) = await PeopleAsync();
        DocumentDto incoming;
        using (var scope = _host.Scope(clerk.UserId))
        {
            // The incoming document is saved with its source, its number and a single Geregi route
            // target, the head.
            incoming = await scope.Get<IDocumentService>().SaveDraftAsync(
                Dto(DocumentType.Incoming) with { IncomingSource = "Valilik", IncomingNumber = "E-77", RouteTargets = [new(null, head.UserId, DocumentRouteType.Geregi, null, 1)] },
                clerk.UserId, "ali");
            var uow = scope.Get<IUnitOfWork>();
            // A main PDF attachment is added straight through the repository and saved before
            // DispatchIncomingAsync runs.
            await uow.DocumentAttachments.AddAsync(new DocumentAttachment { DocumentId = incoming.Id, FileName = "gelen.pdf", FileExtension = ".pdf", ContentType = "application/pdf", FileContent = [1, 2, 3], FileSizeBytes = 3, AttachmentRole = AttachmentRole.Main });
            await uow.SaveChangesAsync();
            // Dispatch sends the document to its route targets, so it appears in the head's inbox.
            await scope.Get<IWorkflowService>().DispatchIncomingAsync(incoming.Id, clerk.UserId, "ali");
        }

        var routed = Assert.Single(await InboxAsync(head.UserId), x => x.DocumentId == incoming.Id);
        // Forwarding to the person who already holds the item is refused.
        using (var scope = _host.Scope(head.UserId))
            await Assert.ThrowsAsync<InvalidOperationException>(() => scope.Get<IWorkflowService>()
                .ForwardIncomingAsync(routed.WorkItemId, [new(null, head.UserId, DocumentRouteType.Geregi, null, 1)], null, head.UserId, "burak"));
        // Forwarding to another user with a note moves the item: it appears in that user's inbox
        // and leaves the forwarder's.
        using (var scope = _host.Scope(head.UserId))
            await scope.Get<IWorkflowService>().ForwardIncomingAsync(
                routed.WorkItemId, [new(null, expert.UserId, DocumentRouteType.Geregi, null, 1)], "Gereği için", head.UserId, "burak");

        Assert.Contains(await InboxAsync(expert.UserId), x => x.DocumentId == incoming.Id);
        Assert.DoesNotContain(await InboxAsync(head.UserId), x => x.DocumentId == incoming.Id);
        // Dispatch also records a Submitted artifact for the incoming document.
        Assert.Contains(DocumentArtifactKind.Submitted, (await ArtifactsAsync(incoming.Id)).Select(x => x.ArtifactKind));
    }

    [Fact]
    public async Task Signers_sharing_an_order_are_all_asked_and_the_document_waits_for_each()
    {
        var (owner, first, second) = await PeopleAsync();
        // A fourth person in the same department, so that two signers can share order 2.
        var third = await TestData.AddPersonAsync(_host, "Deniz", "Ak", owner.DepartmentId);
        DocumentDto draft;
        using (var scope = _host.Scope(owner.UserId))
        {
            // Paraphing at order 1, then two Signature steps that both have order 2.
            draft = await scope.Get<IDocumentService>().SaveDraftAsync(Dto(DocumentType.Internal, new(first.UserId, SignatoryType.Paraphing, 1),
                new(second.UserId, SignatoryType.Signature, 2), new(third.UserId, SignatoryType.Signature, 2)), owner.UserId, "ayse");
            await scope.Get<IWorkflowService>().SendForApprovalAsync(draft.Id, "ayse");
        }
        var steps = await SignatoriesAsync(draft.Id);
        // Approves the step that belongs to the given person, found by user id among the rows read
        // after submission.
        async Task<DocumentDto> ApproveAsync(TestData.Person person)
        {
            using var scope = _host.Scope(person.UserId);
            return await scope.Get<IWorkflowService>().ProcessActionAsync(new WorkflowActionDto(steps.Single(x => x.UserId == person.UserId).Id, true, null, null), person.UserId, "test");
        }

        // After the order-1 approval both order-2 signers are notified at once, giving two such
        // notifications.
        await ApproveAsync(first);
        using (var scope = _host.Scope())
            Assert.Equal(2, (await scope.Get<IUnitOfWork>().Notifications.FindAsync(x => x.Title == "Belge İmza Bekliyor" && (x.UserId == second.UserId || x.UserId == third.UserId))).Count());
        // While one of the two order-2 steps is still open the document stays PendingApproval; the
        // last approval makes it Approved.
        Assert.Equal(DocumentStatus.PendingApproval, (await ApproveAsync(second)).Status);
        Assert.Equal(DocumentStatus.Approved, (await ApproveAsync(third)).Status);
    }

    [Fact]
    public async Task A_step_forwarded_to_an_earlier_approver_is_theirs_to_approve()
    {
        var (owner, first, second) = await PeopleAsync();
        DocumentDto draft;
        using (var scope = _host.Scope(owner.UserId))
        {
            // Paraphing by the first colleague at order 1 and signature by the second at order 2.
            draft = await scope.Get<IDocumentService>().SaveDraftAsync(Dto(DocumentType.Internal, new(first.UserId, SignatoryType.Paraphing, 1), new(second.UserId, SignatoryType.Signature, 2)), owner.UserId, "ayse");
            await scope.Get<IWorkflowService>().SendForApprovalAsync(draft.Id, "ayse");
        }
        var steps = await SignatoriesAsync(draft.Id);
        // The order-1 step is approved first, so step 2 is the active one.
        using (var scope = _host.Scope(first.UserId))
            await scope.Get<IWorkflowService>().ProcessActionAsync(new WorkflowActionDto(steps.Single(x => x.Order == 1).Id, true, null, null), first.UserId, "burak");
        var secondStep = steps.Single(x => x.Order == 2).Id;
        // The order-2 holder hands their step to the person who approved step 1.
        using (var scope = _host.Scope(second.UserId))
            await scope.Get<IWorkflowService>().ForwardAsync(secondStep, first.UserId, "Sizin imzanız gerekli", second.UserId, "cem");

        using var act = _host.Scope(first.UserId);
        // The same step id, approved now by the first colleague, completes the flow.
        var approved = await act.Get<IWorkflowService>().ProcessActionAsync(new WorkflowActionDto(secondStep, true, null, null), first.UserId, "burak");
        Assert.Equal(DocumentStatus.Approved, approved.Status);
    }

    private async Task<(TestData.Person, TestData.Person, TestData.Person)> PeopleAsync()
    {
        var a = await TestData.AddPersonAsync(_host, "Ayşe", "Yılmaz");
        var b = await TestData.AddPersonAsync(_host, "Burak", "Demir", a.DepartmentId);
        var c = await TestData.AddPersonAsync(_host, "Cem", "Kaya", a.DepartmentId);
        return (a, b, c);
    }

    /// <summary>
    /// Draft DTO with the given type and any number of signatories.
    /// </summary>
    private static CreateDocumentDto Dto(DocumentType type, params CreateDocumentSignatoryDto[] signatories) =>
        new(type, ConfidentialityLevel.Normal, "Standart", "Başlık", "Bilgi talebi", null!, "<p>Metin</p>", [.. signatories]);

    /// <summary>
    /// Draft with one Signature step at order 1 for signerId.
    /// </summary>
    private async Task<DocumentDto> DraftAsync(Guid ownerId, Guid signerId)
    {
        using var scope = _host.Scope(ownerId);
        return await scope.Get<IDocumentService>().SaveDraftAsync(Dto(DocumentType.Internal, new CreateDocumentSignatoryDto(signerId, SignatoryType.Signature, 1)), ownerId, "ayse");
    }

    /// <summary>
    /// Reads a user's inbox in their own scope and copies it into a list, so the scope can close.
    /// </summary>
    private async Task<List<InboxItemDto>> InboxAsync(Guid userId)
    {
        using var scope = _host.Scope(userId);
        return [.. await scope.Get<IWorkflowService>().GetInboxAsync(userId)];
    }

    /// <summary>
    /// Reads the signatory rows straight from the repository in a scope with no user.
    /// </summary>
    private async Task<List<DocumentSignatory>> SignatoriesAsync(Guid documentId)
    {
        using var scope = _host.Scope();
        return [.. await scope.Get<IUnitOfWork>().DocumentSignatories.FindAsync(x => x.DocumentId == documentId)];
    }

    /// <summary>
    /// Reads artifacts through the repository, ordered by RevisionNumber so tests can check the
    /// sequence of stages.
    /// </summary>
    private async Task<List<DocumentArtifact>> ArtifactsAsync(Guid documentId)
    {
        using var scope = _host.Scope();
        return [.. (await scope.Get<IUnitOfWork>().DocumentArtifacts.FindAsync(x => x.DocumentId == documentId)).OrderBy(x => x.RevisionNumber)];
    }
}
