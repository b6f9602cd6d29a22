// Registers the scene builders with the stand-in's SceneManager under their build indexes and names.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Host.AddScene(0, "strategy", MapScene.Build);
        for (int i = 1; i <= 25; i++)
        {
            int level = i;
            Host.AddScene(level, null, () => BattleScene.Build(level));
        }
        Host.AddScene(26, "demolition", DemolitionScene.Build);
    }
}
