/*
 * Declares a single asynchronous authentication call that completes with a boolean outcome.
 */
using System.Threading.Tasks;

namespace Infra.Communication
{
    public interface ILoginService
    {
        Task<bool> Authenticate();
    }
}
