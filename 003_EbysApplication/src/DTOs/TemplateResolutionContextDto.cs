/*
 * Bundles the optional identifiers and form values that go with a template resolution request.
 */
using System;
using System.Collections.Generic;

namespace Ebys.Application.DTOs;

public record TemplateResolutionContextDto
{
    public Guid? SelectedUserId { get; init; }

    public Guid? SelectedDepartmentId { get; init; }

    public Guid? DocumentId { get; init; }

    public Guid? LetterheadId { get; init; }

    /// <summary>
    /// Starts as an empty dictionary when not supplied at initialization.
    /// </summary>
    public IReadOnlyDictionary<string, string> FormValues { get; init; }
        = new Dictionary<string, string>();
}
