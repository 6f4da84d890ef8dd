/*
 * Holds the serializable records that make up a dungeon return state: positions, battle results,
 * per-map bit flags and a named flag table. MapGlobalFlagsData keeps its list sorted by key so
 * lookups can binary-search it with MapGlobalFlagComparer. MapNetworkGlobalFlagsData copies that
 * list into a Hashtable keyed by flag name, and ComeBackDungeonData gathers these pieces with the
 * camera direction, selections, results and labyrinth ids.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;

[System.Serializable]
public class BattleResultData
{
    public int x;
    public int y;
    public int[] is_alive;
    public int turnCount;
}


[System.Serializable]
public class PointData
{
    public int x;
    public int y;

    public PointData() {}

    public PointData(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}

[System.Serializable]
public class MapFlagsData
{
    /// <summary>
    /// Booleans packed into this single uint; SetFlag and GetFlag pass the index straight to
    /// Common.Utility's bit helpers.
    /// </summary>
    public uint m_flags;

    public void SetFlag(int index, bool flag)
    {
        Common.Utility.SetBit(ref m_flags, index, flag);
    }

    public bool GetFlag(int index)
    {
        return Common.Utility.GetBit(m_flags, index);
    }
}

[System.Serializable]
public class MapGlobalFlag
{
    public string   key;
    public bool     flag;
}


public class MapGlobalFlagComparer : IComparer<MapGlobalFlag>
{
    public int Compare( MapGlobalFlag x, MapGlobalFlag y )
    {
        // Null entries sort before any non-null entry, and two nulls are equal. Otherwise keys
        // compare with string.CompareTo, the same culture-aware order as SetFlag's sort, which
        // BinarySearch depends on.
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if( y == null )
            {
                return 1;
            }
            else
            {
                return x.key.CompareTo(y.key);
            }
        }
    }
}

[System.Serializable]
public class MapGlobalFlagsData
{
    public List<MapGlobalFlag> m_list;
    static Comparison<MapGlobalFlag> cp;

    /// <summary>
    /// m_list must exist before SetFlag, GetFlag or Find read it; this starts it empty.
    /// </summary>
    public void Init()
    {
        m_list = new List<MapGlobalFlag>();
    }

    public void Init( string[] strList )
    {
        Init();
        // Each name is set true, and a repeated name updates its existing entry, so duplicates
        // collapse to one.
        foreach (string str in strList)
        {
            SetFlag(str, true);
        }
    }

    public void SetFlag(string name, bool flag)
    {
        int idx = Find(name);
        // BinarySearch gives a negative value when the key is absent, so any negative index means
        // a new entry is added.
        if (idx >= 0)
        {
            m_list[idx].flag = flag;
        }
        else
        {
            MapGlobalFlag mgf = new MapGlobalFlag();
            mgf.key = name;
            mgf.flag = flag;
            m_list.Add(mgf);

            // Re-sorting after every append keeps the list ordered for the next BinarySearch;
            // without it Find could miss existing keys.
            m_list.Sort((x, y) => string.Compare(x.key, y.key));
        }
    }

    public bool GetFlag(string name)
    {
        int idx = Find(name);
        if (idx >= 0)
        {
            return m_list[idx].flag;
        }

        // Unknown names read as false.
        return false;
    }

    private int Find(string name)
    {
        var target = new MapGlobalFlag();
        target.key = name;
        return m_list.BinarySearch(target, new MapGlobalFlagComparer());
    }
}

public class MapNetworkGlobalFlagsData
{
    public Hashtable m_list;

    public MapNetworkGlobalFlagsData(MapGlobalFlagsData data)
    {
        m_list = new Hashtable();

        foreach( MapGlobalFlag flag in data.m_list )
        {
            // A later entry with the same key would overwrite an earlier one in the Hashtable.
            m_list[flag.key] = flag.flag;
        }
    }
}

//ダンジョンの帰還に必要なデータオブジェクト
[System.Serializable]
public class ComeBackDungeonData
{
    public int m_blockX;
    public int m_blockY;
    public MapFlagsData         m_mapFlags;
    public MapGlobalFlagsData   m_mapGlobalFlags;
    public List<PointData> m_pointData;
    public List<PointData> m_roomPointData;
    public List<BattleResultData> m_battleResultData;
    public DungeonCameraDir m_dir;
    public List<int> m_selectList;
    public List<DungeonResultData> m_resultList;
    public CommonID m_labyrinthId;
    public List<CommonID> m_openLabyrinthId;
    
    public int m_battlePartyId;
}
