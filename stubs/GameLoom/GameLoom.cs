// Stand-in for the GameLoom library's namespace, which HomeCanvas imports but whose members it does not use.
namespace GameLoom
{
}
