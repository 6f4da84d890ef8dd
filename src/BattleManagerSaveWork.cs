/// <summary>
/// 戦闘途中データ(GlobalSave で保存し、BattleManager.Load で復帰)
/// </summary>
[System.Serializable]
public class BattleManagerSaveWork{
    public string m_bgParamPath;
    public string m_stagePath;
    public int m_randamSeed;
    public int m_turnCount;

    /// <summary>
    /// Returns all four fields to their defaults: both paths to null, the seed and turn count to
    /// zero.
    /// </summary>
    public void Clear()
    {
        m_bgParamPath = null;
        m_stagePath = null;
        m_randamSeed = 0;
        m_turnCount = 0;
    }
}
