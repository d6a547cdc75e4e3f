// Stand-in for the Facebook SDK's namespaces (Facebook.Unity, Facebook.MiniJSON), which files
// import but whose members they do not use.
namespace Facebook.Unity
{
}

namespace Facebook.MiniJSON
{
}
