/*
 * Tests of the reusable setups a user can attach to documents: workflow definitions with their
 * JSON export and import, approval flow presets, distribution plan presets and compose presets.
 * Each test builds three people in one department with PeopleAsync and acts as the first person
 * through a scope on a fresh TestHost. It checks what the service returns as well as who may see
 * or change the result. The first person owns every definition or preset, and the other two appear
 * as steps or targets. Calls made under their ids check the ownership rules.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Enums;

namespace Ebys.Tests;

/// <summary>Workflow definitions, their JSON exchange, and the per-user approval, distribution and compose presets.</summary>
public class DocumentPresetTests : IDisposable
{
    /// <summary>
    /// One host per test instance, disposed afterwards, so the duplicate-name and numbering checks
    /// below start from an empty store.
    /// </summary>
    private readonly TestHost _host = new();

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task Definition_applied_to_a_draft_gives_it_the_steps_that_the_submission_follows()
    {
        var (owner, first, second) = await PeopleAsync();
        using var scope = _host.Scope(owner.UserId);
        var definitions = scope.Get<IWorkflowDefinitionService>();
        // Two steps: paraphing at order 1 by the second person, signature at order 2 by the third.
        var definition = await definitions.CreateAsync(new CreateWorkflowDefinitionDto("Müdürlük onayı",
            [new(first.UserId, SignatoryType.Paraphing, 1), new(second.UserId, SignatoryType.Signature, 2)]), owner.UserId, "ayse");
        // The draft starts with no signatories, so all of its steps come from the definition.
        var draft = await scope.Get<IDocumentService>().SaveDraftAsync(
            new CreateDocumentDto(DocumentType.Internal, ConfidentialityLevel.Normal, "Standart", "Başlık", "Konu", null!, "<p>Metin</p>", []), owner.UserId, "ayse");

        // Applying before submission gives the draft the definition's steps and its
        // WorkflowDefinitionId, and the submission then follows those steps.
        await definitions.ApplyToDocumentAsync(definition.Id, draft.Id, owner.UserId, "ayse");
        await scope.Get<IWorkflowService>().SendForApprovalAsync(draft.Id, "ayse");

        var saved = await scope.Get<IDocumentService>().GetByIdAsync(draft.Id);
        Assert.Equal(definition.Id, saved.WorkflowDefinitionId);
        Assert.Equal([first.UserId, second.UserId], saved.Signatories.OrderBy(x => x.Order).Select(x => x.UserId));
        // Only the order-1 step is active after submission, so the draft reaches the first step's
        // inbox and not yet the second's.
        Assert.Contains(await InboxAsync(first.UserId), x => x.DocumentId == draft.Id);
        Assert.DoesNotContain(await InboxAsync(second.UserId), x => x.DocumentId == draft.Id);
        // Someone else's private definition is neither listed nor applicable for them.
        Assert.Empty(await definitions.GetAccessibleAsync(first.UserId));
        // The call runs in the owner's scope but passes the other user's id and is refused, so the
        // service checks the user argument rather than the scope.
        await Assert.ThrowsAsync<InvalidOperationException>(() => definitions.ApplyToDocumentAsync(definition.Id, draft.Id, first.UserId, "burak"));
    }

    [Fact]
    public async Task Exported_definition_imports_back_as_a_renamed_copy_and_bad_json_is_refused()
    {
        var (owner, first, second) = await PeopleAsync();
        using var scope = _host.Scope(owner.UserId);
        // TargetDocumentType is set through an initializer outside the constructor, and the export
        // has to carry it for the copy to keep Approval.
        var original = await scope.Get<IWorkflowDefinitionService>().CreateAsync(new CreateWorkflowDefinitionDto("Harcama onayı",
            [new(first.UserId, SignatoryType.Paraphing, 1), new(second.UserId, SignatoryType.Signature, 2)]) { TargetDocumentType = DocumentType.Approval },
            owner.UserId, "ayse");
        var exchange = scope.Get<IWorkflowTemplateExchangeService>();

        var json = await exchange.ExportJsonAsync(original.Id, owner.UserId);
        // Importing the owner's own export creates a new definition instead of overwriting the
        // original.
        var copy = await exchange.ImportJsonAsync(json, owner.UserId, "ayse");

        Assert.NotEqual(original.Id, copy.Id);
        // Name clashes get a suffix: the first import is marked as imported, and a second import
        // of the same JSON adds the number 2.
        Assert.Equal("Harcama onayı (İçe Aktarıldı)", copy.Name);
        Assert.Equal("Harcama onayı (İçe Aktarıldı 2)", (await exchange.ImportJsonAsync(json, owner.UserId, "ayse")).Name);
        Assert.Equal(DocumentType.Approval, copy.TargetDocumentType);
        // Steps are compared only by user and signatory type, in the listed order.
        Assert.Equal(original.Steps.Select(x => (x.UserId, x.SignatoryType)), copy.Steps.Select(x => (x.UserId, x.SignatoryType)));
        // Assert.ThrowsAsync checks the exact type, so a parse failure must come out as
        // InvalidOperationException rather than a raw JsonException; a definition with an empty
        // steps array is refused the same way.
        await Assert.ThrowsAsync<InvalidOperationException>(() => exchange.ImportJsonAsync("{ bozuk", owner.UserId, "ayse"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => exchange.ImportJsonAsync("""{"name":"Boş","steps":[]}""", owner.UserId, "ayse"));
    }

    [Fact]
    public async Task Approval_flow_preset_is_kept_per_user_and_refuses_a_duplicate_name_and_a_foreign_edit()
    {
        var (owner, first, second) = await PeopleAsync();
        using var scope = _host.Scope(owner.UserId);
        var presets = scope.Get<IApprovalFlowPresetService>();

        // The owner's preset, with the two colleagues as paraphing and signing steps.
        var created = await presets.CreateAsync(new CreateApprovalFlowPresetDto("Olağan", [new(first.UserId, SignatoryType.Paraphing, 1), new(second.UserId, SignatoryType.Signature, 2)]), owner.UserId, "ayse");

        var listed = Assert.Single(await presets.GetByUserAsync(owner.UserId));
        // Listed items carry the users' full names, in step order.
        Assert.Equal(["Burak Demir", "Cem Kaya"], listed.Items.Select(x => x.FullName));
        // Presets are per user: the first colleague appears in the steps but has no presets of
        // their own.
        Assert.Empty(await presets.GetByUserAsync(first.UserId));
        // The name is trimmed before the uniqueness check, so a padded copy of an existing name
        // counts as a duplicate.
        await Assert.ThrowsAsync<InvalidOperationException>(() => presets.CreateAsync(new CreateApprovalFlowPresetDto(" Olağan ", [new(first.UserId, SignatoryType.Paraphing, 1)]), owner.UserId, "ayse"));
        // Updating another user's preset is refused, even with a valid step list.
        await Assert.ThrowsAsync<InvalidOperationException>(() => presets.UpdateAsync(new UpdateApprovalFlowPresetDto(created.Id, "Ele geçir", [new(first.UserId, SignatoryType.Paraphing, 1)]), first.UserId, "burak"));
    }

    [Fact]
    public async Task Distribution_and_compose_presets_store_their_targets_and_updates_replace_them()
    {
        var (owner, first, second) = await PeopleAsync();
        using var scope = _host.Scope(owner.UserId);
        var plans = scope.Get<IDistributionPlanPresetService>();
        var compose = scope.Get<IDocumentComposePresetService>();
        // Builds a target item for a user with the given distribution type; the other fields are
        // fixed.
        PresetDistributionItemDto To(Guid userId, DistributionType type) => new(null, userId, "Kişi", type, 1);

        var plan = await plans.CreateAsync(new CreateDistributionPlanPresetDto("Birim", [To(first.UserId, DistributionType.Geregi), To(second.UserId, DistributionType.Bilgi)]), owner.UserId, "ayse");
        // The update sends one item and the result holds only that item, so updates replace the
        // list instead of merging into it.
        var updated = await plans.UpdateAsync(new UpdateDistributionPlanPresetDto(plan.Id, "Birim", [To(second.UserId, DistributionType.Geregi)]), owner.UserId, "ayse");
        // The same user listed twice with the same type in one plan is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => plans.CreateAsync(new CreateDistributionPlanPresetDto("Çift", [To(first.UserId, DistributionType.Geregi), To(first.UserId, DistributionType.Geregi)]), owner.UserId, "ayse"));
        // The subject has surrounding spaces, which the listed preset no longer has.
        var preset = await compose.CreateAsync(new CreateDocumentComposePresetDto("Bütçe", "  Bütçe talebi ", null, [To(first.UserId, DistributionType.Bilgi)]), owner.UserId, "ayse");

        Assert.Equal(2, plan.Items.Count);
        Assert.Equal(second.UserId, Assert.Single(updated.Items).UserId);
        // Read back from storage, not just from the update result, the plan still has only the one
        // item.
        Assert.Equal(second.UserId, Assert.Single(Assert.Single(await plans.GetByUserAsync(owner.UserId)).Items).UserId);
        var listed = Assert.Single(await compose.GetByUserAsync(owner.UserId));
        Assert.Equal((preset.Id, "Bütçe talebi"), (listed.Id, listed.Subject));
        Assert.Equal(first.UserId, Assert.Single(listed.DistributionItems).UserId);
        // After deletion the owner's compose list is empty.
        await compose.DeleteAsync(preset.Id, owner.UserId, "ayse");
        Assert.Empty(await compose.GetByUserAsync(owner.UserId));
    }

    private async Task<(TestData.Person, TestData.Person, TestData.Person)> PeopleAsync()
    {
        var a = await TestData.AddPersonAsync(_host, "Ayşe", "Yılmaz");
        var b = await TestData.AddPersonAsync(_host, "Burak", "Demir", a.DepartmentId);
        var c = await TestData.AddPersonAsync(_host, "Cem", "Kaya", a.DepartmentId);
        return (a, b, c);
    }

    /// <summary>
    /// Reads the inbox in the user's own scope and copies it into a list, so the scope can close
    /// before the assertions run.
    /// </summary>
    private async Task<List<InboxItemDto>> InboxAsync(Guid userId)
    {
        using var scope = _host.Scope(userId);
        return [.. await scope.Get<IWorkflowService>().GetInboxAsync(userId)];
    }
}
