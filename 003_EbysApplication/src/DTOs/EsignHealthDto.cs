/*
 * Records that report the e-signature bridge's health and describe a signing request, whose
 * optional init-only properties carry timestamp settings and the Detached and PrecomputedHash
 * flags.
 */
namespace Ebys.Application.DTOs;

public record EsignHealthDto(
    bool IsBridgeAvailable,
    string? BridgeVersion,
    string? LastError);

public record SignDocumentRequest(
    string DocumentHashBase64,
    string Pin,
    string? ReaderId)
{
    public TimestampSignOptionsDto? TimestampOptions { get; init; }
    public bool Detached { get; init; }
    public bool PrecomputedHash { get; init; }
}

public record TimestampSignOptionsDto
{
    public bool UseTimestamp { get; init; }
    public string? ServerUrl { get; init; }
    /// <summary>
    /// Stays 80 unless an object initializer sets another port.
    /// </summary>
    public int Port { get; init; } = 80;
    public int CustomerId { get; init; }
    public string? Password { get; init; }
    public string? DigestAlgorithm { get; init; }
}
