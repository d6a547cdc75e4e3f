// Stand-in for the UI.SpriteUtility library's namespace, which UnlockUI imports but whose members it does not use.
namespace UI.SpriteUtility
{
}
