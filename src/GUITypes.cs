/*
 * Declares shared UI types: the screens the game can show, a button callback that takes any
 * arguments, image scaling and pivot choices, and difficulty levels.
 */
using UnityEngine;

public enum GUIType {
    MainMenu,
    LevelSelection,
    MissionBrief,
    MissionDebrief,
    EndGame,
    Options,
    Tutorial,
    HUD,
    HUDAds,
    Revive,
    ModeSelection,
    InAppStore,
    /// <summary>
    /// None and MaxGUIType come after the twelve screens, so MaxGUIType equals 13.
    /// </summary>
    None,
    MaxGUIType
}	

public delegate void ButtonAction(params object[] args);

public enum ScaleMode {
    ScaleToFill,
    ScaleToFit,
    StretchToFill
}

public enum PivotPosition { 
    TopLeft, 
    TopCenter, 
    TopRight, 
    MiddleLeft, 
    MiddleCenter, 
    MiddleRight, 
    BottomLeft, 
    BottomCenter, 
    BottomRight 
}

public enum eActualDifficulty { 
    Easy,
    Normal,
    Hard,
    Nightmare,
    Hell
}
