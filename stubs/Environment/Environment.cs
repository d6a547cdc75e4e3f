// Stand-in for the Environment library's namespace, which MultiTagG2UText imports but whose members it does not use.
namespace Environment
{
}
