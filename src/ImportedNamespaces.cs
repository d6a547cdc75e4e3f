// Namespaces of the maker's framework and of the game's own code that files import, though none of
// the types here lives in them.

// The maker's build settings: imported by AdvManager and AdminGiftChecker.
namespace Welrinor.BuildConfig { }

// The maker's bubble-game code: imported by the level editor tools.
namespace WelveRel.Bubble { }
namespace WelveRel.Bubble.Map { }

// The game's gameplay code: imported by BoostButton, BubblePfxSpawner and the level editor tools.
namespace StarPopGameplay { }
namespace Map { }
namespace Rules { }
