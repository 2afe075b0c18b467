/*
 * Holds the serializable placement records for procedurally built levels: where zombies spawn and
 * with which prefabs, where obstacles go and how they may be rotated, plus material texture sets,
 * spawner kinds and zombie kinds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RootMotion.FinalIK;

/// <summary>
/// Serializable lets Unity store these structs and show them in the Inspector.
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
