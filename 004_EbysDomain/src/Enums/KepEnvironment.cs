/*
 * Kep environments: Test (1) or Production (2); 0 names neither.
 */
namespace Ebys.Domain.Enums;

public enum KepEnvironment
{
    Test = 1,
    Production = 2
}
