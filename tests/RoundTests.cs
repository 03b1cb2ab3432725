/*
 * Plays rounds in the shared scene through taps, waits and reflection on MonsterMasher's private
 * fields. It checks the start sequence, how taps break up monsters and build combos, bosses, wave
 * timing, and the end of a round with its saved stats. Tests enter a round through ToMain or
 * NewRound, which end whatever an earlier test left, and several finish with LoseRound. Some tests
 * set private fields or call private methods directly, to reach states without playing up to them.
 * The last test checks only the burst data of a sprite and needs no round.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using DG.Tweening;
using static Play;

[Collection("scene")]
public class RoundTests
{
    [Fact]
    public void StartGame_ShowsHelp_DropsThePumpkin_ThenMonstersWalkInFromBothSides()
    {
        ToMain();
        Do("click StartGame");
        Assert.Equal(UiController.UIState.help, Ui.state);
        var jack = Engine.Find<JackoLantern>().Single();
        // The help screen covers the pumpkin's fall from above y 8; GameOn turns true only once it
        // lands at y 0, with smoke and a first monster.
        Assert.True(jack.transform.position.y > 8);
        Assert.False(GameOn);

        WaitFor(() => GameOn);
        Assert.Equal(0f, jack.transform.position.y, 3);
        Assert.True(Masher.PumkinSmoke.isPlaying);
        Assert.Single(Monsters);

        bool left = false, right = false;
        // Monsters are taken until one from each side has been seen, and each head is smashed so
        // that none reaches the pumpkin.
        while (!(left && right))
        {
            var m = Walker();
            float x = m.transform.position.x;
            Host.Run("wait 0.2");
            // The pumpkin stands at x 0, so over 0.2 s a walker's distance from it must shrink.
            Assert.True(Math.Abs(m.transform.position.x) < Math.Abs(x), "walks toward the pumpkin");
            left |= x < 0;
            right |= x > 0;
            Tap(m.Head.GetComponent<MonsterPart>());
            Assert.Equal(UiController.UIState.game, Ui.state);
        }
        LoseRound();
    }

    [Fact]
    public void TapsSmashParts_HeadsScoreAndBuildCombos_AMissBreaksThem()
    {
        NewRound();
        var m = Walker();
        var head = m.Head;
        // An arm alone leaves HS_combo at 0; a quick torso hit after it shows the combo board.
        Tap(m.Arm_L.GetComponent<MonsterPart>());
        Assert.Null(m.Arm_L);
        Assert.Equal(0, Get<int>(Masher, "HS_combo"));

        var armR = m.Arm_R;
        var torsoSlot = m.Torso.transform.localPosition;
        // A torso hit also knocks off the other arm, which loses its parent, and sets the head on
        // the legs; after 0.3 s the head has slid into the torso's old local position.
        Tap(m.Torso.GetComponent<MonsterPart>());
        Assert.True(Ui.ComboBoardOBJ.activeSelf, "a quick second hit shows the combo board");
        Assert.Equal("2", Ui.ComboBoard.text);
        Assert.Null(m.Arm_R);
        Assert.Null(armR.transform.parent);
        Assert.Same(m.Legs.transform, head.transform.parent);
        Host.Run("wait 0.3");
        Assert.Equal(torsoSlot, head.transform.localPosition);

        var legsSlot = m.Legs.transform.localPosition;
        // With the legs gone, the head drops onto PartsCont and, after 0.3 s, into the legs' old
        // position.
        Tap(m.Legs.GetComponent<MonsterPart>());
        Assert.Same(m.PartsCont.transform, head.transform.parent);
        Host.Run("wait 0.3");
        Assert.Equal(legsSlot, head.transform.localPosition);

        // Four hits on one monster make combo 4, but only the head scores, so score is 1 and
        // HS_combo goes from 0 to 1.
        Tap(head.GetComponent<MonsterPart>());
        Assert.Equal(1, Score);
        Assert.Equal(4, Get<int>(Masher, "combo"));
        Assert.Equal(1, Get<int>(Masher, "HS_combo"));
        Host.Run("wait 0.5");
        Assert.Equal("1", Text("ScoreBoard"));
        Assert.Equal("4", Text("ComboText"));
        Assert.True(m == null, "a smashed head ends the monster");

        // A tap expected to hit nothing is a miss: it shows ":(" and sets both combos to 0.
        Do("tap 640 700");
        Assert.Equal(":(", Text("ComboText"));
        Assert.Equal(0, Get<int>(Masher, "combo"));
        Assert.Equal(0, Get<int>(Masher, "HS_combo"));
        Host.Run("wait 0.5");
        Assert.False(Ui.ComboBoardOBJ.activeSelf);

        var rager = Walker();
        // Heads are smashed until a walker appears whose distance to the pumpkin divided by its
        // travelTime reaches 2.6; that one is expected to rage.
        for (; Math.Abs(rager.transform.position.x) / Get<float>(rager, "travelTime") < 2.6f; rager = Walker())
            Tap(rager.Head.GetComponent<MonsterPart>());
        var before = rager.Arm_R.transform.localRotation;
        Host.Run("wait " + Get<float>(rager, "travelTime") / 20);
        // After a twentieth of travelTime, the right arm's up vector, taken in its earlier local
        // frame, must have y below -0.5, which means it has turned more than 120 degrees.
        Assert.True((Quaternion.Inverse(before) * rager.Arm_R.transform.localRotation * Vector3.up).y < -0.5f, "a raging monster spins its arms");
        LoseRound();
    }

    [Fact]
    public void ABossTakesFiveHits_SmashesMonstersItTouchesWithoutScoring_AndItsDeathFreezesThem()
    {
        NewRound();
        // With bossTrigger at 1, the next smashed head is expected to bring a boss.
        Set(Masher, "bossTrigger", 1);
        Tap(Walker().Head.GetComponent<MonsterPart>());
        WaitFor(() => Engine.Find<BossMonster>().Any());
        var boss = Engine.Find<BossMonster>().Single();
        var ball = boss.PartsCont.GetComponentInChildren<SpriteRenderer>();

        var victim = Walker();
        int score = Score;
        victim.transform.DOKill();
        var at = boss.transform.position;
        // The victim is stopped and placed 3 units from the boss on the pumpkin's side (a boss at
        // x 6 puts it at x 3), so the boss reaches it; it must vanish within 3 s without scoring.
        victim.transform.position = new Vector3(at.x - Math.Sign(at.x) * 3, victim.transform.position.y, 0);
        WaitFor(() => victim == null, 3);
        Assert.Equal(score, Score);

        Host.Run("wait 0.5");
        int hs = Get<int>(Masher, "HS_combo");
        // Four taps only pulse the boss red (green below 0.9) and leave it alive with HS_combo
        // unchanged; the fifth kills it, scores one point and freezes a walker in place for at
        // least 1.5 s.
        for (int hit = 1; hit < 5; hit++)
        {
            Tap(boss.GetComponent<MonsterPart>());
            Host.Run("wait 0.1");
            Assert.True(ball.color.g < 0.9f, "a hit pulses red");
            Host.Run("wait 0.3");
            Assert.True(boss != null);
        }
        Assert.Equal(hs, Get<int>(Masher, "HS_combo"));
        var frozen = Walker();
        Tap(boss.GetComponent<MonsterPart>());
        Assert.Equal(score + 1, Score);
        Assert.True(frozen.Head.GetComponent<MonsterPart>().Ice.activeSelf);
        float x = frozen.transform.position.x;
        Host.Run("wait 1.5");
        Assert.Equal(x, frozen.transform.position.x);
        Assert.True(boss == null);
        LoseRound();
    }

    [Fact]
    public void BossesComeMoreOftenAsTheScoreGrows_AndSinkAwayAtTheEnd()
    {
        NewRound();
        // Each pair is a score and the bossTrigger that SpawnMonster sets from 0: the gap to the
        // next boss shrinks from 25 at score 50 to 10 at 301, and each call makes a boss.
        foreach (var (score, next) in new[] { (50, 25), (101, 20), (201, 15), (301, 10) })
        {
            Set(Masher, "score", score);
            Set(Masher, "bossTrigger", 0);
            Call(Masher, "SpawnMonster");
            Assert.Equal(next, Get<int>(Masher, "bossTrigger"));
        }
        Assert.Equal(4, Engine.Find<BossMonster>().Count());
        Set(Masher, "score", 0);
        WaitFor(() => !GameOn);
        var boss = Engine.Find<BossMonster>().First();
        float y = boss.transform.position.y;
        Host.Run("wait 1");
        Assert.True(boss.transform.position.y < y - 0.5f, "at the game's end a boss sinks away");
        Host.Run("wait 3");
        Assert.Empty(Engine.Find<BossMonster>());
    }

    [Fact]
    public void WavesComeFasterThenGrow_UpToTenMonsters()
    {
        NewRound();
        int before = Monsters.Length;
        // SpawnTime spawns spawnCount monsters and moves spawnRate: the first call adds one and
        // sets 1.9; after fifteen calls the rate is back at 2 with two a wave; from 0.45 with ten
        // a wave, the rate drops to 0.4 while the count stays at 10.
        Call(Masher, "SpawnTime");
        Assert.Equal(before + 1, Monsters.Length);
        Assert.Equal(1.9f, Get<float>(Masher, "spawnRate"), 3);
        for (int wave = 2; wave <= 15; wave++) Call(Masher, "SpawnTime");
        Assert.Equal(2f, Get<float>(Masher, "spawnRate"));
        Assert.Equal(2, Get<int>(Masher, "spawnCount"));
        before = Monsters.Length;
        Call(Masher, "SpawnTime");
        Assert.Equal(before + 2, Monsters.Length);
        Set(Masher, "spawnCount", 10);
        Set(Masher, "spawnRate", 0.45f);
        Call(Masher, "SpawnTime");
        Assert.Equal(10, Get<int>(Masher, "spawnCount"));
        Assert.Equal(0.4f, Get<float>(Masher, "spawnRate"), 3);
        LoseRound();
    }

    [Fact]
    public void TheFirstMonsterAtThePumpkinEndsTheRound_StatsAreSaved_ThenRestartGoesToTheMenu()
    {
        NewRound();
        Tap(Walker().Head.GetComponent<MonsterPart>());
        Tap(Walker().Head.GetComponent<MonsterPart>());
        int lost = UserData.PumkinsLost, life = UserData.LifeSmashes, best = UserData.BestGame;
        var jack = Engine.Find<JackoLantern>().Single();
        WaitFor(() => !GameOn);
        // As the round ends, the pumpkin's collider is off and every monster part has lost its
        // collider, so late taps hit nothing.
        Assert.False(jack.GetComponent<Collider>().enabled);
        Assert.True(Monsters.All(m => m.GetComponentsInChildren<MonsterPart>().All(p => p.myCollider == null)), "celebrating monsters can't be hit");
        Host.Run("wait 1.5");
        // After 1.5 s, the pumpkin's own sprite is hidden and 64 child sprites show, the pieces of
        // its 8 by 8 burst.
        Assert.Equal(64, jack.GetComponentsInChildren<SpriteRenderer>().Count(r => r.enabled));
        Assert.False(jack.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(UiController.UIState.replay, Ui.state);
        Assert.Equal("2", Text("FinalScore"));
        Assert.Equal("Max Combo:2", Text("FinalCombo"));
        Assert.Equal(lost + 1, UserData.PumkinsLost);
        Assert.Equal(life + 2, UserData.LifeSmashes);
        var saved = File.ReadAllText(Prefs);
        Assert.Contains("_PumkinsLost\t" + (lost + 1), saved);
        Assert.Contains("_LifeSmashes\t" + (life + 2), saved);
        // The high-score banner and the fireworks appear only when this round's 2 beats the
        // earlier BestGame.
        Assert.Equal(best < 2, Ui.HighScore.activeSelf);
        Assert.Equal(best < 2, Masher.FireWorks.All(f => f.isPlaying));

        // Restart clears the monsters and the pumpkin and refreshes Stats; starting again shows
        // and holds a score of 0.
        Do("click Restart", "wait 1");
        Assert.Equal(UiController.UIState.main, Ui.state);
        Assert.Empty(Monsters);
        Assert.True(jack == null);
        Assert.Equal(string.Format("Lifetime\n{0}\n\nBest\n{1}\n\nCombo\n{2}", UserData.LifeSmashes, UserData.BestGame, UserData.BestCombo), Text("Stats"));
        Do("click StartGame");
        Assert.Equal("0", Ui.scoreBoard.text);
        Assert.Equal(0, Score);
    }

    [Fact]
    public void TheBurstCutsTheSpritesOwnPartOfItsTexture()
    {
        // A 64×64 sprite cut at (64, 32) from a 128×128 sheet: the burst splits only its own rect
        // into 8-pixel cells, so the first cell lies at (64, 32) and the 64th, the last of the 8×8
        // grid, at (64+56, 32+56) = (120, 88).
        var fromSheet = UnityEngine.Sprite.Create(new Texture2D(128, 128), new Rect(64, 32, 64, 64), new Vector2(0.5f, 0.5f), 64);
        var parts = SpriteExlodeData.NewData(fromSheet).Parts;
        Assert.Equal(new Rect(64, 32, 8, 8), parts[0].rect);
        Assert.Equal(new Rect(120, 88, 8, 8), parts[63].rect);
    }
}
