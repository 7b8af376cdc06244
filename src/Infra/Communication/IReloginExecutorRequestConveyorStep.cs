/*
 * Extends a request conveyor step with a setter that hands it an ILoginService to use.
 */
using ApiCommunication.API.Infra.Conveyor;
using Core;

namespace Infra.Communication
{
    public interface IReloginExecutorRequestConveyorStep : IRequestConveyorStep
    {
        void SetLoginExecutor(ILoginService auth);
    }
}
