// Stand-in for the Logging library's namespace, which GiftManager imports but whose members it does not use.
namespace Logging.Model
{
}
