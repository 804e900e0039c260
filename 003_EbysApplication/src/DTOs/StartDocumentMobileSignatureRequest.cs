using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Belge onayı için yalnızca mobil imza akışını başlatmaya yarayan istek.
/// </summary>
public record StartDocumentMobileSignatureRequest(
    MobileSignatureOperator Operator,
    string PhoneNumber,
    string PackageToken,
    string SigningDataBase64);
