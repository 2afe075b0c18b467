/*
 * Declares game-wide enums: ammunition, material colours, difficulty, visual effects, enemy
 * states, game states and modes, road segment kinds and car upgrade kinds.
 */
using UnityEngine;
using System;
using RootMotion.FinalIK;

internal enum eAmmunition
{
    Bullet,
    Bomb,
    Missile,
    Flame,
    Shell
}

public enum eColorMaterial {
    Rojo,
    Azul,
    Verde
}

/// <summary>
/// MaxDifficulty equals 3, the count of the levels before it.
/// </summary>
public enum eDifficulty
{
    Easy,
    Medium,
    Hard,
    MaxDifficulty
}

/// <summary>
/// The trailing comma after Gift is allowed in C# and adds no member.
/// </summary>
public enum eEffectType
{
    BloodSquirt,		
    BloodSplash,
    Sparks,
    Flames,
    Explosion,
    CarExplosion,
    TextFade,
    GoreSplash,
    GUITextFade,
    ComboTextFade,
    IceExplosion,
    GiftAnimation,
    Gift,
}

public enum eEnemy
{
    Passive,
    Aggroed,
    Chasing,
    Jumping,
    OnAir,
    Attached,
    Dead
}

public enum eGameState
{
    MainMenu,
    Play,
    End,
    Pause,
    Begin,	
    Options,
    Win,
    Resume,
    MissionBrief
}

public enum eGameMode
{
    Endless,
    Mission
}

public enum eRoadType {	//Added "Type" to existing enum not to colide with property "Road" in "GameController" class
    RoadField,
    RoadFieldEnd,
    RoadConstruction,
    RoadBridge,
    RoadBridgeEnd,
    RoadCity,
    RoadPort
}

[System.Serializable]
public enum eUpgradeType
{
    Engine,
    Handling,
    Brake
}
