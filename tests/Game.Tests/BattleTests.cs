using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Battles set up the way DungeonEntry (InitBattle, StartBattle) and ViewBattleDirector set them up, after
// the program's start, driven by the Res/Battle scripts: the start button is a click on "BattleStart".
public class BattleTests : IDisposable
{
    const CharaPosition P1 = CharaPosition.PlayerFront1, P2 = CharaPosition.PlayerFront2;
    const CharaPosition E1 = CharaPosition.EnemyFront1, E2 = CharaPosition.EnemyFront2;

    public BattleTests()
    {
        TestGame.Fresh();
        TestGame.Start();
        // Skill 1: calcType 1, (atk - def / 2) * 150% + param[lv] to every foe; its effect and sound are the
        // server's placeholders.
        Common.GlobalWork.SetSkillList(new List<SkillData> {
            new SkillData { id = 1, name = "Fire", skillType = 1, calcType = 1, multiple = 150, param = new[] { 10, 20 }, effect = "eff_fire", healEffect = "", se = "se_fire" },
        });
    }

    public void Dispose() { TestGame.Fresh(); }

    static BattleCharaData Chara(int hp, int atk, int def, int spd, int location = -1)
    {
        return new BattleCharaData { resource_name = "x", location = location, hpMax = hp, hpNow = hp, atk = atk, def = def, spd = spd, hit = 100,
            skill_id = new int[0], skill_lv = new int[0], skill_rate = new int[0], usedSkill = new bool[0], atk_rate = 100, effect = "", se = "" };
    }

    static CharaManager Chara() { return GameObject.Find("CharaManager").GetComponent<CharaManager>(); }
    static int Hp(CharaPosition pos) { return Chara().getCharaSlot(pos).Status.hp; }

    // DungeonEntry's order: the party, the enemies, the battle manager, the encounter, the start once loaded.
    static BattleManager Begin(CharaData[] players, CharaData[] enemies, bool boss = false)
    {
        CharaManager cm = new GameObject("CharaManager").AddComponent<CharaManager>();
        cm.Add(players.Select(p => new CharaManager.AddPlayerInf(p)).ToArray(), P1);
        cm.Add(enemies.Select((e, i) => new CharaManager.AddEnemyInf(e, i, !boss)).ToArray(), CharaManager.Formation.M);
        return Start(cm, new GameObject("BattleManager").AddComponent<BattleManager>());
    }

    static BattleManager Start(CharaManager cm, BattleManager bm)
    {
        cm.requestEncountNormalAnimation();
        Assert.True(EngineLoop.RunUntil(() => !bm.IsLoading() && cm.IsUserWait(), 600), "battle did not load");
        cm.RequestBattleStart();
        return bm;
    }

    static void Fight(BattleManager bm)
    {
        Assert.True(EngineLoop.RunUntil(bm.IsPause, 600), "no pause before the first turn");
        KopiLuaControllerUtility.Instance.SendButtonMessageClick("BattleStart");
        Assert.True(EngineLoop.RunUntil(bm.IsFinish, 6000), "battle did not finish");
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void StrongerPartyWins()
    {
        BattleManager bm = Begin(new[] { Chara(100, 30, 10, 10, 0) }, new[] { Chara(40, 12, 4, 6) });
        Fight(bm);
        // 30 - 4/2 = 28 a blow fells the enemy in the second turn; it struck once for 12 - 10/2 = 7.
        Assert.False(Chara().IsAlive(E1));
        Assert.Equal(93, Hp(P1));
        Assert.Equal(1, bm.turnCount);
    }

    [Fact]
    public void PartyThatCannotHitLoses()
    {
        // hit 100 - dodge 100: every blow misses; the enemy's 20 - 0 fells 30 HP in the second turn.
        BattleCharaData dodger = Chara(100, 20, 0, 10);
        dodger.dog = 100;
        BattleManager bm = Begin(new[] { Chara(30, 100, 0, 11, 0) }, new[] { dodger });
        Fight(bm);
        Assert.False(Chara().IsAlive(P1));
        Assert.Equal(100, Hp(E1));
        Assert.Equal(1, bm.turnCount);
        // A lost battle is saved for a comeback.
        Assert.Equal(ComeBackState.BATTLE, Common.GlobalWork.gameData.m_comebackState);
    }

    [Fact]
    public void DamageFollowsAttackDefenceSkillAndDefend()
    {
        BattleCharaData caster = Chara(200, 40, 0, 20, 1), guard = Chara(200, 1, 20, 15, 0);
        caster.skill_id = new[] { 1 }; caster.skill_lv = new[] { 2 }; caster.usedSkill = new bool[1];
        BattleManager bm = Begin(new[] { guard, caster }, new[] { Chara(95, 30, 20, 10), Chara(100, 30, 0, 9) });
        Chara().setCommandValue((int)P2, (int)SlotOperation.Skl1);
        Chara().setCommandValue((int)P1, (int)SlotOperation.Def);
        Fight(bm);
        // Turn 1: the skill deals (40 - 10) * 1.5 + 20 = 65 and 40 * 1.5 + 20 = 80; then plain blows of
        // 40 - 10 and 40. The defending front guard takes (30 - 20/2) / 2 = 10 a blow, three times.
        Assert.False(Chara().IsAlive(E1) || Chara().IsAlive(E2));
        Assert.Equal(170, Hp(P1));
        Assert.Equal(200, Hp(P2));
        Assert.Equal(2, bm.turnCount);
        Assert.Equal(SlotOperation.Atk, Chara().getCharaSlot(P2).operation);
    }

    [Fact]
    public void PoisonHurtsEachTurnParalysisHoldsSleepLastsUntilHit()
    {
        BattleCharaData poisoned = Chara(100, 20, 0, 10, 0), paralysed = Chara(50, 50, 0, 6), asleep = Chara(30, 30, 0, 6);
        poisoned.PoisonRate = 100; paralysed.ParalysisRate = 100; asleep.SleepRate = 100;
        BattleManager bm = Begin(new[] { poisoned }, new[] { paralysed, asleep });
        Fight(bm);
        // Five turns of 10 poison damage; the paralysed enemy never strikes, the sleeper strikes once after
        // the blow that woke it (30).
        Assert.Equal(100 - 5 * 10 - 30, Hp(P1));
        Assert.Equal(4, bm.turnCount);
    }

    [Fact]
    public void TurnOrderFollowsSpeed()
    {
        BattleCharaData hasted = Chara(10, 1, 0, 10, 2);
        hasted.spdSkill = 150;
        BattleManager bm = Begin(new[] { Chara(10, 1, 0, 5, 0), Chara(10, 1, 0, 20, 1), hasted }, new[] { Chara(10, 1, 0, 12) });
        Assert.True(EngineLoop.RunUntil(bm.IsPause, 600));
        CharaManager cm = Chara();
        List<CharaPosition> order = new List<CharaPosition>();
        for (CharaPosition top; (top = cm.getTurnTop()) != CharaPosition.Invalid; cm.getCharaSlot(top).turned = true)
            order.Add(top);
        // 10 * 250% = 25, then 20, 12 and 5.
        Assert.Equal(new[] { CharaPosition.PlayerFront3, P2, E1, P1 }, order);
    }

    // A boss with its 3D placeholder (a camera and a model with their clips); it thinks in EnemyThink and
    // knows skill 1.
    static BattleCharaData Boss(int hp, int atk)
    {
        TestGame.Server.Files["3DChara/Boss/boss.assetbundle"] =
            "# prefab\n.:\ncamera: BossCamera, Animation camera_default\ncamera/model: BossChara, Animation fw enter at_01 at_02 dmg_01 die";
        BattleCharaData boss = Chara(hp, atk, 0, 8);
        boss.resource_name = "boss"; boss.aiType = 1; boss.skill_id = new[] { 1 }; boss.skill_lv = new[] { 1 }; boss.usedSkill = new bool[1];
        return boss;
    }

    // From the program's start, the dungeon tests' scene scripts clear labyrinth 1-1-1 by their own walk, then
    // walk labyrinth 1-1-2 front onto its goal, where its boss waits: the server's model and boss stage.
    [Fact]
    public void BossBattleWithItsModel()
    {
        using DungeonTests save = new DungeonTests();
        DungeonTests.Start();
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 3000), "1-1-1 was not cleared");
        DungeonTests.Start("\"front\"", DungeonTests.LABYRINTH_2);
        HashSet<BossAnmState> played = new HashSet<BossAnmState>();
        Assert.True(EngineLoop.RunUntil(() => {
            if (DungeonTests.Entry != null && DungeonTests.Entry.IsBattle()) {
                KopiLuaControllerUtility.Instance.SendButtonMessageClick("BattleStart");
                played.Add(Chara().getCharaSlot(E1).getObject().GetComponentInChildren<BossChara>().anmState);
            }
            return EngineLoop.QuitRequested;
        }, 6000), "the boss labyrinth was not completed");
        Assert.Empty(EngineLoop.Exceptions);
        // It entered, struck, took blows and died; its skill (AT02) is EnemyThink's every third choice.
        Assert.Superset(new HashSet<BossAnmState> { BossAnmState.ENTER, BossAnmState.AT01, BossAnmState.AT02, BossAnmState.DMG02, BossAnmState.DIE }, played);
        // Beaten, then the goal: the labyrinth's 80 exp and the boss's 20.
        Assert.Equal(ComeBackState.RESULT, Common.GlobalWork.gameData.m_comebackState);
        Assert.Equal(100, KopiLuaControllerUtility.Instance.GetDungeonResultExp());
    }

    // A boss of AI type 0 draws its action from its weights: with only defending weighted, it never strikes.
    [Fact]
    public void BossOfAiTypeZeroTakesNoActionOfWeightZero()
    {
        BattleCharaData boss = Boss(100, 25);
        boss.aiType = 0; boss.atk_rate = 0; boss.def_rate = 1;
        Fight(Begin(new[] { Chara(100, 40, 10, 10, 0) }, new[] { boss }, true));
        Assert.False(Chara().IsAlive(E1));
        Assert.Equal(100, Hp(P1));
    }

    [Fact]
    public void SavedBattleResumesAfterANewStartToTheSameOutcome()
    {
        // The save folder outlives the new start.
        string saves = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "battle-saves-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saves);
        try {
            TestGame.Fresh();
            TestGame.Start();
            // Blows hit 70 times in 100, so the outcome rests on the draws from the seed saved at the first
            // pause; the player wins, so nothing is saved after that. The boss's think count is saved too.
            BattleCharaData player = Chara(1000, 40, 10, 10, 0), boss = Boss(300, 25);
            player.hit = 70; boss.hit = 70; boss.def = 10;
            BattleManager bm = Begin(new[] { player }, new[] { boss }, true);
            Fight(bm);
            int[] outcome = { Hp(P1), Hp(E1), bm.turnCount, Chara().getCharaSlot(E1).ai.lua.GetLocalState(0) };

            // A new start: nothing left but the save.
            Common.GlobalWork.m_charaManagerWork = new CharaManagerSaveWork();
            Common.GlobalWork.m_battleManagerWork = new BattleManagerSaveWork();
            TestGame.Fresh();
            TestGame.Start();
            Assert.Equal(ComeBackState.BATTLE, Common.GlobalWork.gameData.m_comebackState);
            // As on the dungeon's return: the party's manager has begun loading its script, then is restored.
            CharaManager cm = new GameObject("CharaManager").AddComponent<CharaManager>();
            EngineLoop.Step();
            cm.Load();
            bm = new GameObject("BattleManager").AddComponent<BattleManager>();
            bm.Load();
            Fight(Start(cm, bm));
            Assert.Equal(outcome, new[] { Hp(P1), Hp(E1), bm.turnCount, cm.getCharaSlot(E1).ai.lua.GetLocalState(0) });
        } finally {
            Environment.SetEnvironmentVariable("GAME_SAVE_DIR", null);
            TestGame.Fresh();
            System.IO.Directory.Delete(saves, true);
        }
    }

    [Fact]
    public void ReplayPlaysItsRecordedOrdersToTheRecordedResult()
    {
        KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
        Dictionary<CharaPosition, BattleCharaData> charas = util.JsonTableToBattleCharaDataTable(new JsonTable(
            "{\"128\":{\"hpMax\":100,\"hpNow\":100,\"spd\":10,\"resource_name\":\"a\",\"skill_id\":[],\"skill_lv\":[]}," +
            "\"256\":{\"hpMax\":60,\"hpNow\":60,\"spd\":5,\"resource_name\":\"b\",\"skill_id\":[],\"skill_lv\":[]}}"));
        List<CommandOder> orders = util.JsonTableToCommandOderList(new JsonTable(
            "[{\"owner\":128,\"type\":0,\"lv\":1,\"targetList\":[{\"pos\":256,\"type\":0,\"val\":-30,\"hit\":true}]}," +
            "{\"owner\":256,\"type\":0,\"lv\":1,\"targetList\":[{\"pos\":128,\"type\":0,\"val\":-10,\"hit\":true}]}," +
            "{\"owner\":128,\"type\":0,\"lv\":1,\"targetList\":[{\"pos\":256,\"type\":0,\"val\":-30,\"hit\":true}]}]"));
        CharaManager cm = util.createReplayCharaManager(charas, (int)CharaManager.Formation.M, 0);
        BattleManager bm = util.createBattleManager();
        bm.setReplay(orders);
        bm.setReplayWin(true);
        Start(cm, bm);
        // No start button: the replay runs by itself.
        Assert.True(EngineLoop.RunUntil(bm.IsFinish, 3000), "replay did not finish");
        Assert.Equal(90, Hp(P1));
        Assert.False(cm.IsAlive(E1));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // From the program's start, the dungeon tests' scene scripts (Dungeon/Res) walk labyrinth 1-1-1 from
    // (1,1) front, front onto the battle at (3,1), then right (and through the warp to the goal); the player
    // taps start when a battle waits. Walked again by a party that falls, the labyrinth is given up.
    [Fact]
    public void BattleInsideALabyrinthWalkedFromTheStart()
    {
        using DungeonTests save = new DungeonTests();
        DungeonTests.Start("\"front\", \"front\", \"right\"");
        Func<DungeonEntry> entry = () => DungeonTests.Entry;
        Func<List<BattleResultData>> results = () => Common.GlobalWork.gameData.m_dungeon.m_battleResultData;
        KopiLuaControllerUtility util = KopiLuaControllerUtility.Instance;
        (int Exp, int Drops) shown = (0, 0);
        Assert.True(EngineLoop.RunUntil(() => {
            if (entry() != null && entry().IsBattle()) {
                util.SendButtonMessageClick("BattleStart");
                shown = (util.GetBattleResultExp(), util.GetBattleResultMonster(1));
            }
            return results().Count > 0 && entry().IsIdle() && entry().currentPosY == 2;
        }, 6000), "the walk did not get past the battle");
        // Both enemies fell; the party walked on to (3,2).
        Assert.Equal((3, 1), (results()[0].x, results()[0].y));
        Assert.Equal(new int[6], results()[0].is_alive);
        Assert.True(results()[0].turnCount > 0);
        Assert.Equal(3, entry().currentPosX);
        // The battle showed its enemies' 5 + 5 exp and one drop of rarity 1; the goal's result paid both
        // beside the labyrinth's own 50 exp.
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.QuitRequested, 3000));
        Assert.Equal((10, 1), shown);
        Assert.Equal(50 + 10, util.GetDungeonResultExp());
        Assert.Equal(1, util.GetDungeonResultDataNum((int)DungeonResultItemType.MONSTER));
        Assert.Empty(EngineLoop.Exceptions);

        // Again, the leader at 1 HP when the battle starts: the party falls, the labyrinth is given up and the
        // game goes back to the scene that started it, the player's exp and gold as they were.
        DungeonTests.Start("\"front\", \"front\"");
        util = KopiLuaControllerUtility.Instance;
        (int, int)? before = null;
        Assert.True(EngineLoop.RunUntil(() => {
            if (entry() != null && entry().IsBattle()) {
                if (before == null) Chara().getCharaSlot(P1).Status.hp = 1;
                before ??= (util.GetPlayerData().exp, util.GetPlayerData().gold);
                util.SendButtonMessageClick("BattleStart");
            }
            return EngineLoop.QuitRequested;
        }, 6000), "the lost battle did not end the labyrinth");
        Assert.Equal("dungeon_walk", Application.loadedLevelName);
        Assert.Equal(before, (util.GetPlayerData().exp, util.GetPlayerData().gold));
        Assert.Equal(ComeBackState.NONE, Common.GlobalWork.gameData.m_comebackState);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
