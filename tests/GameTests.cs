using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one world for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays through the scene that example/ builds, frames stepped fast, keys fed through Input.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the console capture and the seen texts start
    /// empty every time.
    /// </summary>
    readonly StringWriter console = new StringWriter();
    readonly HashSet<string> seen = new HashSet<string>();
    Scene scene;

    void Start(bool doneIntro, int lovesWife = 1)
    {
        Engine.NewWorld();
        // Audio reports go to the console, and the music test reads them from this writer.
        Console.SetOut(console);
        // A fresh prefs file for each test keeps stored answers from one test out of the next.
        PlayerPrefs.path = Path.GetTempFileName();
        if (doneIntro)
        {
            // With these prefs stored, the intro is skipped, as a second start would do.
            PlayerPrefs.SetInt("DONEINTRO1", 1);
            PlayerPrefs.SetString("PlayerName", "Ann");
            PlayerPrefs.SetInt("wife", lovesWife);
        }
        scene = Scene.Build();
    }

    void Until(Func<bool> condition, float seconds = 120)
    {
        // The condition is checked before each frame, so a condition that already holds steps no
        // frames. The limit is game time: the default of 120 s is 6000 frames.
        for (float t = 0; !condition(); t += 0.02f)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Frame(0.02f);
            // Every text shown on any frame is kept, so lines that are replaced quickly can still
            // be asserted. The scene is null in the DOTween test, which builds no scene.
            scene?.texts.ForEach(text => seen.Add(text.text));
        }
    }

    void Run(float seconds)
    {
        // One frame is 0.02 s and float sums drift, so stopping 0.01 s early keeps an extra frame
        // from being stepped. For example, Run(1) from 0 stops after 50 frames.
        float end = UnityEngine.Time.time + seconds - 0.01f;
        Until(() => UnityEngine.Time.time >= end);
    }

    void ToBattle(string offering)
    {
        // Waiting for the exact question makes sure the Y answers this offering and not an earlier
        // line.
        Until(() => scene.sacrifice.currentState == SacrificeModule.STATES.Question && scene.sacrifice.currentText.text == "Sacrifice " + offering + "? (Y/N)");
        Input.Press(KeyCode.Y, 0);
        // The fighters are only looked up once the platform is shown.
        Until(() => scene.state.currentState == StateManager.GAMESTATE.Battle && scene.battle.platform.activeSelf);
    }

    static IEnumerable<Character> Fighters(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag).Select(go => go.GetComponent<Character>());
    }

    static void Kill(string tag)
    {
        foreach (Character c in Fighters(tag))
        {
            c.health = -1;
        }
    }

    [Fact]
    public void FirstStartAsksTheNameAndStoresTheAnswersThenTalks()
    {
        Start(false);
        IntroModule intro = scene.intro;
        Until(() => intro.inputName.isFocused);
        Assert.Contains("What is your name, warrior?", seen);
        Input.Type("Ann\n");
        Until(() => intro.currentState == IntroModule.STATES.WaitingForAnswer);
        Input.Press(KeyCode.Y, 0);
        Until(() => intro.currentState == IntroModule.STATES.WaitingForAnswer && intro.mainText.text == "Do you like chickens? (Y/N)");
        Input.Press(KeyCode.N, 0);
        Until(() => scene.conversation.gameObject.activeSelf);
        Assert.Contains("Welcome, Ann.", seen);
        // Y to the first question stores 1 under wife, and N to the chickens question stores 0.
        Assert.Equal(1, PlayerPrefs.GetInt("wife"));
        Assert.Equal(0, PlayerPrefs.GetInt("chicken"));
        Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
        Assert.False(intro.gameObject.activeSelf);
    }

    [Fact]
    public void SecondStartSkipsTheIntroAndTalksWithTheName()
    {
        Start(true);
        Until(() => scene.sacrifice.gameObject.activeSelf);
        Assert.Contains("Ann, the gods have heard of you.", seen);
        Assert.DoesNotContain("What is your name, warrior?", seen);
        Assert.Equal(StateManager.GAMESTATE.Sacrifice, scene.state.currentState);
    }

    [Theory]
    [InlineData(1, KeyCode.Y, "You love your wife.", "wife (dead)", "joined your army")]
    [InlineData(0, KeyCode.N, "You do not love your wife.", "wife", "left your army")]
    public void SacrificeTalksByTheAnswerAndChangesTheArmy(int lovesWife, KeyCode key, string line, string picture, string change)
    {
        Start(true, lovesWife);
        Until(() => scene.sacrifice.currentText.text == "Sacrifice your wife? (Y/N)");
        Assert.Contains(line, seen);
        Input.Press(key, 0);
        Until(() => scene.state.currentState == StateManager.GAMESTATE.Battle);
        Assert.Equal(picture, scene.sacrifice.thing.sprite.name);
        Assert.Contains(change, scene.battle.message.text);
    }

    [Fact]
    public void BattleFightsThenDefeatRepeatsTheLevelAndVictoryMovesOn()
    {
        Start(true);
        ToBattle("your wife");
        // A weapon that touches a foe while it doesn't attack does no harm.
        Transform player = GameObject.FindGameObjectsWithTag("Player")[0].transform;
        Character foe = Fighters("EnemyTeam").First();
        player.position = new Vector3(100, 0, 100);
        foe.transform.position = player.GetComponent<PlayerController>().weapon.transform.position;
        float health = foe.health;
        Run(0.1f);
        Assert.Equal(health, foe.health);
        // Waits until someone has lost health, which proves the fight runs after the harmless
        // touch.
        Until(() => Fighters("PlayerTeam").Concat(Fighters("EnemyTeam")).Any(c => c.health < 10));
        // The level starts again 4.5 s on, when the first sacrifice's noise is high: only the new noise, from 0.2, shows.
        Until(() => scene.sacrifice.Noise.color.a < 0.21f);
        Kill("Player");
        Until(() => scene.battle.message.text == "DEFEAT!");
        Until(() => scene.sacrifice.gameObject.activeSelf);
        Run(1);
        Assert.True(scene.sacrifice.Noise.color.a < 0.22f);
        // The same for the battle's noise: the battle starts 7.5 s after the answer, when the first battle's noise is high.
        Until(() => scene.sacrifice.currentState == SacrificeModule.STATES.Question && scene.battle.canvas.Noise.color.a < 0.015f);
        Input.Press(KeyCode.Y, 0);
        Until(() => scene.state.currentState == StateManager.GAMESTATE.Battle);
        Run(1);
        Assert.True(scene.battle.canvas.Noise.color.a < 0.02f);
        Until(() => scene.battle.platform.activeSelf);
        Kill("EnemyTeam");
        Until(() => scene.battle.message.text == "VICTORY!");
        Until(() => scene.sacrifice.currentText.text == "Sacrifice a chicken? (Y/N)");
    }

    [Fact]
    public void WinningTheLastLevelTypesTheWinText()
    {
        Start(true);
        ToBattle("your wife");
        Kill("EnemyTeam");
        ToBattle("a chicken");
        Kill("EnemyTeam");
        Until(() => scene.state.text.text == scene.state.winText);
    }

    [Fact]
    public void MusicFollowsTheStateAndHitsPlayEffects()
    {
        Start(true);
        Until(() => console.ToString().Contains("[audio] plays menuMusic"));
        ToBattle("your wife");
        Until(() => console.ToString().Contains("[audio] plays battleMusic"));
        // Which side strikes first isn't fixed, so any attack clip counts.
        Until(() => new[] { "playerAttack", "friendAttack", "enemyAttack" }.Any(clip => console.ToString().Contains("[audio] plays " + clip)));
        Kill("Player");
        // Passes only once menu music has played again after battle music began.
        Until(() => console.ToString().LastIndexOf("plays menuMusic") > console.ToString().IndexOf("plays battleMusic"));
    }

    [Fact]
    public void CameraFollowsThePlayerWhoMovesWithTheKeys()
    {
        Start(true);
        ToBattle("your wife");
        Transform player = GameObject.FindGameObjectsWithTag("Player")[0].transform, camera = scene.cameraFollow.transform;
        Input.Press(KeyCode.W, 2);
        Run(2);
        Assert.True(player.position.magnitude > 5);
        // The camera keeps 2 units above the player, within 0.5.
        Assert.True(Vector3.Distance(camera.position, player.position + Vector3.up * 2) < 0.5f);
    }

    [Fact]
    public void DOTweenSamplesMoveTheirTargets()
    {
        Engine.NewWorld();
        var samples = new GameObject("Samples");
        var basics = samples.AddComponent<Basics>();
        basics.cubeA = new GameObject("A").transform;
        basics.cubeB = new GameObject("B").transform;
        Transform target = samples.AddComponent<Sequences>().target = new GameObject("Target").transform;
        Run(1);
        // Comparing strings checks only to the precision ToString prints, so small float drift
        // still passes.
        Assert.Equal(new Vector3(-2, 2, 0).ToString(), basics.cubeA.position.ToString());
        Assert.Equal(new Vector3(-2, 2, 0).ToString(), basics.cubeB.position.ToString());
        Assert.Equal(new Vector3(2, 2, 0).ToString(), target.position.ToString());
        Assert.Equal(135, target.eulerAngles.y, 0.5);
        Run(0.5f);
        Assert.Equal(new Vector3(-1, 1, 0).ToString(), basics.cubeA.position.ToString());
        Run(0.5f);
        Assert.Equal(0.2f, target.localScale.y, 0.01);
        Run(2);
        Assert.Equal(Vector3.zero.ToString(), target.position.ToString());
        Assert.Equal(1, target.localScale.y, 0.01);
    }
}
