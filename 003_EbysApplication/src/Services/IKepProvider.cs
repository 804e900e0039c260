namespace Ebys.Application.Services;

public interface IKepProvider
{
}
