/*
 * Tests KEP delivery of a signed outgoing document through a stub provider that writes each
 * prepared message as an .eml file into a temporary folder. Each test seeds an active KEP
 * configuration, a signed outbound document with an approved artifact, and a user whose KEP
 * authorization grants or withholds the send right. It then prepares a delivery and sends it. The
 * first test checks that the message carries the package and that the hash offered for signing is
 * the SHA-256 of the written file. The second checks that a refused send leaves the folder empty.
 */
using System.Security.Cryptography;
using System.Text;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

public class KepDeliveryTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance per test, so each test gets its own folder, which Dispose
    /// deletes after disposing the host.
    /// </summary>
    private readonly string _kepFolder = Directory.CreateTempSubdirectory("ebys-kep-").FullName;
    private readonly TestHost _host;
    private readonly byte[] _package = Encoding.UTF8.GetBytes("%PDF-1.7 imzalı yazı");

    public KepDeliveryTests()
    {
        // Stubs:KepFolder points the stub provider at the folder, so written messages can be read
        // back.
        _host = new TestHost(new Dictionary<string, string?> { ["Stubs:KepFolder"] = _kepFolder });
    }

    public void Dispose()
    {
        _host.Dispose();
        Directory.Delete(_kepFolder, true);
    }

    /// <summary>An active KEP account, a signed outgoing document with a frozen rendition, and a user.</summary>
    private async Task<(Guid DocumentId, Guid UserId)> SeedAsync(bool canSend)
    {
        using var scope = _host.Scope();
        var uow = scope.Get<IUnitOfWork>();
        var user = new User { FirstName = "Ayşe", LastName = "Kep", Email = "ayse@kurum.gov.tr" };
        var configuration = new KepConfiguration { IsActive = true, AccountAddress = "kurum@hs01.kep.tr", Endpoint = "https://kep.invalid" };
        var document = new Document { DocumentType = DocumentType.OutboundExternal, Status = DocumentStatus.Signed, Title = "Yazı", Subject = "Bilgi talebi", DocumentNumber = "E-1" };
        await uow.Users.AddAsync(user);
        await uow.KepConfigurations.AddAsync(configuration);
        await uow.Documents.AddAsync(document);
        // The artifact's bytes are the package the message must carry, and FileSizeBytes matches
        // their length.
        await uow.DocumentArtifacts.AddAsync(new DocumentArtifact { DocumentId = document.Id, RevisionNumber = 1, ArtifactKind = DocumentArtifactKind.Approved, FileName = "yazi.pdf", FileContent = _package, FileSizeBytes = _package.Length });
        await uow.KepUserAuthorizations.AddAsync(new KepUserAuthorization { KepConfigurationId = configuration.Id, UserId = user.Id, CanOperate = true, CanSend = canSend });
        await uow.SaveChangesAsync();
        return (document.Id, user.Id);
    }

    private static SaveOutgoingDeliveryDto KepDelivery(Guid documentId)
        => new(null, documentId, OutgoingDeliveryChannel.Kep, "Alıcı Kurum", "alici@hs02.kep.tr", "Bilgi talebi", "<p>Ekte sunulmuştur.</p>", true, true);

    [Fact]
    public async Task Kep_send_hands_the_package_to_the_provider_and_the_hash_to_sign_is_read_back()
    {
        var (documentId, userId) = await SeedAsync(canSend: true);
        using var scope = _host.Scope(userId);
        var deliveries = scope.Get<IOutgoingDeliveryService>();

        var delivery = await deliveries.PrepareAsync(KepDelivery(documentId), userId, "ayse");
        // Send is expected to report no success yet, and the returned KepMessageId is what the
        // signature access call takes.
        var sent = await deliveries.SendViaKepAsync(delivery.Id, userId, "ayse");
        var access = await deliveries.GetKepSignatureAccessAsync(sent.KepMessageId!.Value, userId, "ayse");

        Assert.False(sent.Success);
        Assert.True(access.CanSign, access.ErrorMessage);
        var kept = Assert.Single(Directory.GetFiles(_kepFolder, "*.eml"));
        var message = await File.ReadAllBytesAsync(kept);
        // The hash to sign must be the Base64 SHA-256 of the exact bytes on disk, so the signer
        // signs what the provider holds.
        Assert.Equal(Convert.ToBase64String(SHA256.HashData(message)), access.HashBase64);
        var text = Encoding.UTF8.GetString(message);
        Assert.Contains("To: alici@hs02.kep.tr", text);
        // The package appears Base64-encoded in the message, so its Base64 form must be found in
        // the text.
        Assert.Contains(Convert.ToBase64String(_package), text);

        // Sending again before the signature hands back the same preparation, not a second message.
        var again = await deliveries.SendViaKepAsync(delivery.Id, userId, "ayse");
        Assert.Equal(sent.KepMessageId, again.KepMessageId);
        Assert.Single(Directory.GetFiles(_kepFolder, "*.eml"));
    }

    [Fact]
    public async Task Kep_send_by_a_user_without_the_send_right_is_refused_and_reaches_no_provider()
    {
        var (documentId, userId) = await SeedAsync(canSend: false);
        using var scope = _host.Scope(userId);
        var deliveries = scope.Get<IOutgoingDeliveryService>();

        var delivery = await deliveries.PrepareAsync(KepDelivery(documentId), userId, "ayse");
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => deliveries.SendViaKepAsync(delivery.Id, userId, "ayse"));

        // Any file at all, not only .eml, would mean the refused send reached the provider.
        Assert.Empty(Directory.GetFiles(_kepFolder));
    }
}
