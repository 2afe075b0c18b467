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
public struct ZombiePositionDef
{
    public Vector2 spawnArea;
    public Vector2 moveBoundsSize;
    public Vector3 position;
    public List<GameObject> zombies;
    public bool ia_active;
    public float lifeMultiplier;
}

[Serializable]
public struct ObstaclePositionDef
{
    public Vector3 position;
    public Vector3 rotation;
    public bool canFlip;
    public float randRotation;
    public List<GameObject> obstacles;
}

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
