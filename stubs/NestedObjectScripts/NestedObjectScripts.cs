// Stand-in for the NestedObjectScripts library's namespace, which MogasLBFriend imports but whose members it does not use.
namespace NestedObjectScripts
{
}
