// Stand-in for the Master Audio plug-in's namespace (DarkTonic.MasterAudio), imported but unused.
namespace DarkTonic.MasterAudio
{
}
