// Stand-in for the e-signature card reader and its signing middleware (a device). It signs with a
// software RSA key and a self-signed X.509 certificate that it makes itself at start and keeps for
// the life of the process (registered as a singleton): the signature is a CMS/PKCS#7 SignedData
// that carries the given hash as its content. The PIN is checked against setting Stubs:EsignPin
// (default "1234"). Verification checks real CMS signatures (any signer; the certificate's chain of
// trust is not checked). There is no reader list.
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Microsoft.Extensions.Configuration;

namespace Ebys.Stubs;

/// <summary>
/// Signing checks the PIN before the hash, then wraps the hash as attached CMS content signed with
/// SHA-256 and a signing-time attribute. Verification reads that attribute and the first signer's
/// certificate back. It reports decode or signature failures as an invalid result instead of
/// throwing.
/// </summary>
public sealed class SoftwareEsignService : IEsignService, IDisposable
{
    public const string PinSetting = "Stubs:EsignPin";
    public const string DefaultPin = "1234";
    private const string Sha256Oid = "2.16.840.1.101.3.4.2.1";
    private const string SigningTimeOid = "1.2.840.113549.1.9.5";

    private readonly string _pin;
    private readonly X509Certificate2 _certificate;

    public SoftwareEsignService(IConfiguration configuration)
    {
        var pin = configuration[PinSetting];
        _pin = string.IsNullOrEmpty(pin) ? DefaultPin : pin;
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=Ebys Stub Signer, O=Ebys.Stubs, C=TR", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.NonRepudiation, true));
        var now = DateTimeOffset.UtcNow;
        _certificate = request.CreateSelfSigned(now.AddMinutes(-5), now.AddYears(1));
    }

    public Task<SignedDocumentDto> SignDocumentAsync(byte[] documentHash, string pin, string? readerId = null, CancellationToken cancellationToken = default)
    {
        if (!string.Equals(pin, _pin, StringComparison.Ordinal))
            throw new InvalidOperationException("E-imza kartının PIN'i hatalı.");
        if (documentHash is null || documentHash.Length == 0)
            throw new ArgumentException("İmzalanacak özet boş olamaz.", nameof(documentHash));

        var signingTime = DateTime.UtcNow;
        var cms = new SignedCms(new ContentInfo(documentHash), detached: false);
        var signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, _certificate)
        {
            DigestAlgorithm = new Oid(Sha256Oid),
            IncludeOption = X509IncludeOption.EndCertOnly
        };
        signer.SignedAttributes.Add(new Pkcs9SigningTime(signingTime));
        cms.ComputeSignature(signer);

        return Task.FromResult(new SignedDocumentDto(cms.Encode(), "SHA256withRSA", signingTime, Describe(_certificate), SignatureType: "CMS"));
    }

    public Task<VerifySignatureResult> VerifySignatureAsync(byte[] signedDocumentBytes, CancellationToken cancellationToken = default)
    {
        try
        {
            var cms = new SignedCms();
            cms.Decode(signedDocumentBytes);
            if (cms.ContentInfo.Content.Length == 0 || cms.SignerInfos.Count == 0)
                return Task.FromResult(new VerifySignatureResult(false, null, null, "İmzalı içerik veya imzacı bulunamadı."));

            cms.CheckSignature(verifySignatureOnly: true);
            var signerInfo = cms.SignerInfos[0];
            var signingTime = signerInfo.SignedAttributes.Cast<CryptographicAttributeObject>()
                .Where(x => x.Oid.Value == SigningTimeOid)
                .SelectMany(x => x.Values.Cast<AsnEncodedData>())
                .Select(x => (DateTime?)new Pkcs9SigningTime(x.RawData).SigningTime)
                .FirstOrDefault();
            var certificate = signerInfo.Certificate;
            return Task.FromResult(new VerifySignatureResult(true, certificate is null ? null : Describe(certificate), signingTime, "İmza geçerli."));
        }
        catch (CryptographicException ex)
        {
            return Task.FromResult(new VerifySignatureResult(false, null, null, $"İmza geçersiz: {ex.Message}"));
        }
    }

    public Task<List<CardReaderDto>> GetAvailableReadersAsync(CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task<CertificateInfoDto> GetCertificateInfoAsync(string readerId, CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task<EsignHealthDto> GetHealthStatusAsync(CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    private static CertificateInfoDto Describe(X509Certificate2 certificate)
        => new(certificate.Subject, certificate.Issuer, certificate.SerialNumber, certificate.NotBefore.ToUniversalTime(), certificate.NotAfter.ToUniversalTime(), certificate.Thumbprint);

    public void Dispose() => _certificate.Dispose();
}
