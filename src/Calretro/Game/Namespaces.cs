// Namespaces that the scripts name in using lines without using any of their classes
// (editor scripts and services that are not part of the game's running code).
namespace Calretro.Game.Editors { }
namespace Calretro.Game.Units.Property { }
namespace Calretro.Game.SaveLoadGame { }
namespace Calretro.Game.Bullets.Helper { }
namespace Calretro.Game.Curtain { }
namespace Calretro.Game.Network { }
namespace Calretro.Game.Service { }
namespace Calretro.Game.Lib.Synchronize { }
