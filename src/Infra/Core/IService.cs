/*
 * Declares a contract for a service that is started by an awaitable Initialize taking a stop
 * token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Infra.Core
{
    public interface IService
    {
        Task Initialize(CancellationToken stopToken);
    }
}
