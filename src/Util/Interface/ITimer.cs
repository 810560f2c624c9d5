/*
 * Contract for a timer that runs, pauses, resumes and stops over a settable Duration.
 */
namespace Util.Interface
{
    public interface ITimer
    {
        float Duration { get; set; }
        bool IsRunning { get; }
        void Run();
        void Stop();
        void Pause();
        void Resume();
    }
}
