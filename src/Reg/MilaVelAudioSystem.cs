// The audio system's namespace, which GameController and GatchaManager import; its AudioHandler is in the global namespace (AudioManager.cs).
namespace MilaVel.AudioSystem
{
}
