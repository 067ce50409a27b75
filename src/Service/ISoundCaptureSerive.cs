/*
 * The spectrum capture that every page shares: started, paused, restarted and stopped from the
 * pages' spectrum switches, publishing for the page named by ModuleName.
 */
namespace BlankApp.Service
{
    public interface ISoundCaptureSerive
    {
        bool IsStart { get; }
        string ModuleName { set; }
        void Start();
        void Stop();
        void Pause();
        void ReStart();
    }
}
