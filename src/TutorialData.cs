/// <summary>
/// A JsonTable row holding one int per tutorial topic, in the named fields from home through
/// battle.
/// </summary>
public class TutorialData : JsonTable
{
	public int home;
	public int mission;
	public int dungeon_result;
	public int dungeon_game_flow;
	public int dungeon_warp;
	public int dungeon_battle_boss;
	public int dungeon_battle_boss_defeat;
	public int search_decision;
	public int search_end;
	public int summon;
	public int limited_summon;
	public int formation;
	public int sacrifice;
	public int profile;
	public int present_box;
	public int collection;
	public int battle;
}
