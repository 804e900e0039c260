/*
 * Declares stamping text onto PDF bytes, with an integer render profile version exposed alongside.
 */
namespace Ebys.Application.Services;

public interface IPdfWatermarkService
{
    int RenderProfileVersion { get; }
    byte[] Apply(byte[] sourcePdf, string text);
}
