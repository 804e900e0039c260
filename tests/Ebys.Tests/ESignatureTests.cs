/*
 * Tests electronic signing through the document service against a test host. A seeded document is
 * signed with a SHA-256 hash and a PIN, verified, corrupted in storage, and verified again. Each
 * phase runs in its own scope, so the corruption step and the final check see only what was saved.
 * A second test sets a different stub PIN and expects the mismatched PIN to throw and leave
 * nothing verifiable.
 */
using System.Security.Cryptography;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

#pragma warning disable CS0618 // the document's single-signature fields are what the job writes
public class ESignatureTests
{
    /// <summary>A document and the user who signs it.</summary>
    private static async Task<(Guid DocumentId, Guid UserId)> SeedAsync(TestHost host)
    {
        // The scope is opened without a user id; the returned ids let later scopes act as the
        // signer.
        using var scope = host.Scope();
        var uow = scope.Get<IUnitOfWork>();
        var user = new User { FirstName = "Zeynep", LastName = "İmza", Email = "zeynep@kurum.gov.tr" };
        var document = new Document { Title = "Yazı", Subject = "Deneme", Content = "<p>Metin</p>", CreatedBy = "test" };
        await uow.Users.AddAsync(user);
        await uow.Documents.AddAsync(document);
        await uow.SaveChangesAsync();
        return (document.Id, user.Id);
    }

    [Fact]
    public async Task Signed_document_verifies_and_a_changed_byte_of_its_signed_content_does_not()
    {
        using var host = new TestHost();
        var (documentId, userId) = await SeedAsync(host);
        // The hash is of the exact content seeded above, and its bytes are searched for inside the
        // stored signature later.
        var hash = SHA256.HashData("<p>Metin</p>"u8);

        using (var scope = host.Scope(userId))
        {
            var documents = scope.Get<IDocumentService>();
            var returned = await documents.SignDocumentAsync(documentId, hash, "1234", userId);
            Assert.True(await documents.VerifySignedDocumentAsync(documentId));
            // The DTO returned by signing and a fresh read must report the same signed state,
            // signature count and signer name.
            foreach (var read in new[] { returned, await documents.GetByIdAsync(documentId) })
            {
                Assert.Equal((true, 1, "Zeynep İmza"), (read.IsElectronicallySigned, read.SignatureCount, read.SignedByUserFullName));
                Assert.False(string.IsNullOrEmpty(read.SignatureCertificateSubject));
            }
        }

        using (var scope = host.Scope(userId))
        {
            var uow = scope.Get<IUnitOfWork>();
            var document = (await uow.Documents.GetByIdAsync(documentId))!;
            Assert.Equal(userId, document.SignedByUserId);
            var signed = document.SignatureData!.ToArray();
            // The hash lies embedded in the signature bytes; at must be above zero, meaning found
            // and not at the very start. Flipping the low bit of the byte five past it changes a
            // byte inside the 32-byte hash without changing the signature's length.
            var at = signed.AsSpan().IndexOf(hash);
            Assert.True(at > 0, "the signed content (the hash) is carried in the signature");
            signed[at + 5] ^= 0x01;
            document.SignatureData = signed;
            uow.Documents.Update(document);
            await uow.SaveChangesAsync();
        }

        using (var scope = host.Scope(userId))
            Assert.False(await scope.Get<IDocumentService>().VerifySignedDocumentAsync(documentId));
    }

    [Fact]
    public async Task Wrong_pin_is_refused_and_leaves_the_document_unsigned()
    {
        // Stubs:EsignPin makes the stub expect a PIN different from the 1234 sent below.
        using var host = new TestHost(new Dictionary<string, string?> { ["Stubs:EsignPin"] = "908172" });
        var (documentId, userId) = await SeedAsync(host);
        using var scope = host.Scope(userId);
        var documents = scope.Get<IDocumentService>();

        var error = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            documents.SignDocumentAsync(documentId, SHA256.HashData("x"u8), "1234", userId));
        Assert.Contains("PIN", error.Message);
        Assert.False(await documents.VerifySignedDocumentAsync(documentId));
    }
}
