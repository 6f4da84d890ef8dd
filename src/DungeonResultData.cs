/*
 * A serializable result entry: an int type code and two long parameters.
 */
using UnityEngine;
using System;

[System.Serializable]
public class DungeonResultData
{
    public int      m_type;
    public long     m_param0;
    public long     m_param1;
}
