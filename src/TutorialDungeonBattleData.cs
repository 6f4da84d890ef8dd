/// <summary>
/// Two flags recorded during the tutorial's dungeon battle, as described by their comments.
/// </summary>
public class TutorialDungeonBattleData
{
    public bool m_skill;            // チュートリアル中のダンジョンバトルでスキルを使ったか・・・もし使っていなければスキルへ誘導する。
    public bool m_playerUnDead;     // チュートリアル中のダンジョンバトルでプレイヤーパーティは死亡しなかったか。
}
