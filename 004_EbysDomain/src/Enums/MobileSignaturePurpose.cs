/*
 * What a mobile signature is for; DocumentSigning is the default 0.
 */
namespace Ebys.Domain.Enums;

public enum MobileSignaturePurpose
{
    DocumentSigning = 0,
    Login = 1
}
