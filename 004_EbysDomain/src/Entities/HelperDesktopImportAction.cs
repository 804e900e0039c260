/*
 * A two-value enum of import actions, numbered from 1 rather than 0.
 */
using Ebys.Domain.Entities;

namespace Ebys.Domain.Entities;

public enum HelperDesktopImportAction
{
    CreateDocument = 1,
    AttachToDocument = 2
}
