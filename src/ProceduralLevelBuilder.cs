/*
 * Holds, for procedurally built levels, the serializable material texture sets, spawner kinds and
 * zombie kinds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RootMotion.FinalIK;

/// <summary>
/// Serializable lets Unity store this struct and show it in the Inspector.
/// </summary>
[Serializable]
internal struct MaterialDefinition
{
    public Material sharedMaterial;
    public Texture[] textures;
}

public enum eSpawnerType
{
    ObstacleSpawner,
    Checkpoint
}

public enum eZombieType
{
    ZombieNormal,
    ZombieGirl,
    ZombiePunk,
    ZombiePig,
    ZombieFat
}
