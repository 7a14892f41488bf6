// The host's scene builders: the objects, children, tags, prefabs, inspector values and button wiring that
// the engine's scenes would hold for the game's scripts.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene(0, "Home", Home);
        EngineHost.RegisterScene(1, "Category", Category);
        EngineHost.RegisterScene(2, "Main", MainScene);
        EngineHost.RegisterScene(3, "Endless", Endless);
        EngineHost.RegisterScene(4, "Match", Match);
        EngineHost.RegisterScene(5, "MatchResult", MatchResult);
        EngineHost.RegisterScene(6, "FightHome", FightHome);
        EngineHost.RegisterScene(7, "Waiting", Waiting);
    }
}
