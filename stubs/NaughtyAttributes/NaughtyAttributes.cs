// Stand-in for the NaughtyAttributes inspector plug-in's namespace, imported but unused.
namespace NaughtyAttributes
{
}
