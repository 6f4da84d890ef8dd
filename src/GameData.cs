/*
 * The root of the game state that GlobalSave writes as XML and hashes.
 */
using UnityEngine;
using System;
using Common;

[System.Serializable]
public class GameData
{
    public ComeBackState m_comebackState;
    
    public ComeBackDungeonData m_dungeon;
}
