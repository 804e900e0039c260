/*
 * Declares the lookup that returns the signature provider for a given mobile operator.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IMobileSignatureProviderFactory
{
    IMobileSignatureProvider Get(MobileSignatureOperator mobileOperator);
}
