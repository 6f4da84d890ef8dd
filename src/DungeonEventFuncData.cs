/*
 * Plain data pair holding a DungeonEventFuncType and a name string in public fields.
 */
using UnityEngine;

// コールバック名と引数
public class DungeonEventFuncData
{
    public DungeonEventFuncType type;
    public string name;
}
