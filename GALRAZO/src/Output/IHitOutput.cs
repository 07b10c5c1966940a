/*
 * Defines a sink that hits are sent to and that can be stopped.
 */
namespace GALRAZO.Output
{
    public interface IHitOutput
    {
        void Send(EventArgsHit hit);

        void Stop();
    }
}
