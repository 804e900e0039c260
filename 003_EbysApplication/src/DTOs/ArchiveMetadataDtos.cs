/*
 * Records for archive metadata: one field's stored value with its details, and a save request
 * keying values by field id.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public sealed record ArchiveMetadataValueDto(
    Guid FieldId,
    string FieldKey,
    string Label,
    DynamicFieldDataType DataType,
    string ValueJson,
    string Source);

public sealed record SaveArchiveMetadataDto(
    IReadOnlyDictionary<Guid, string> Values,
    string ETag);
