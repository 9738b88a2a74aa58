using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static void Level(Level info)
    {
        Camera("Main Camera", 0).Tagged("MainCamera");
    }
}
