/*
 * Moves the game through intro, conversation, sacrifice and battle, and holds the singleton the
 * modules call back into. A PlayerPrefs flag decides at startup whether the intro plays or the
 * conversation starts directly. Each level supplies the animals to choose from and the min/max
 * pairs used to roll battle sizes. Winning a battle advances the level, the last win shows the win
 * text, and a loss repeats the current level's sacrifice.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Level
{
    public string setName;
    public AnimalList[] list;
    public int[] people;
    public int[] morePeople;
    public int[] lessPeople;
    public int[] enemyCount;
}

public class StateManager : MonoBehaviour
{
    public int versionNumber;
    public string winText;

    public static StateManager instance;

    public IntroModule intro;
    public ConversationModule conversation;
    public SacrificeModule sacrifice;
    public BattleManager battle;
    public enum GAMESTATE
    {
        Intro,
        Conversation,
        Sacrifice,
        Battle
    };

    public GAMESTATE currentState;
    int currentLevel;

    public Level[] levels;

    public Image panel;
    public Text text;

    void Awake()
    {
        instance = this;
        // The key includes versionNumber, so changing that value makes the intro play again even
        // where an earlier one was completed.
        int donedIntro = PlayerPrefs.GetInt("DONEINTRO" + versionNumber, 0);

        currentState = GAMESTATE.Intro;

        if (donedIntro != 0)
        {
            currentState = GAMESTATE.Conversation;
        }

        // The game-over panel and text are faded out at startup; they only reappear in GameOver.
        panel.DOFade(0, 0.1f);
        text.DOFade(0, 0.1f);
    }

    void Start()
    {
        if (currentState == GAMESTATE.Intro)
        {
            intro.StartIntro();
        }
        else
        {
            conversation.StartConversation();
        }
    }

    public void StartConversation(string pName)
    {
        // Marks the intro as done, so later launches go straight to the conversation.
        PlayerPrefs.SetInt("DONEINTRO" + versionNumber, 1);
        intro.Reset();
        conversation.StartConversation();
    }

    public void StartSacrifice()
    {
        currentState = GAMESTATE.Sacrifice;

        Debug.Log("HERe");
        Level l = levels[currentLevel];
        sacrifice.StartSacrifice(GetSacrificId(l));
    }

    AnimalList GetSacrificId(Level l)
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length - 1 can
        // be picked.
        return l.list[Random.Range(0, l.list.Length)];
    }

    public void StartBattle(bool didSacrifice)
    {
        currentState = GAMESTATE.Battle;

        Level l = levels[currentLevel];

        BattleData bd = new BattleData();

        // Each pair is read as [min, max) for the integer Random.Range; for example, people {10,
        // 15} gives 10 to 14.
        bd.totalAllies = Random.Range(l.people[0], l.people[1]);
        int initialCount = bd.totalAllies;

        if (didSacrifice)
        {
            bd.totalAllies += Random.Range(l.morePeople[0], l.morePeople[1]);
        }
        else
        {
            bd.totalAllies -= Random.Range(l.lessPeople[0], l.lessPeople[1]);
        }

        bd.totalEnemies = Random.Range(l.enemyCount[0], l.enemyCount[1]);

        bd.people = initialCount;
        // Positive when allies were lost and negative when gained; for example, 12 allies +3 gives
        // 15 and change -3, and 12 -2 gives 10 and change 2.
        bd.change = initialCount - bd.totalAllies;
        battle.StartBattle(bd);
    }

    public void EndBattle(bool won)
    {
        if (won)
        {
            currentLevel++;
            Debug.Log(currentLevel);
            Debug.Log(levels.Length);
            // Winning the last level ends the game instead of starting another sacrifice.
            if (currentLevel == levels.Length)
            {
                GameOver();
            }
            else
            {
                StartSacrifice();
            }
        }
        else
        {
            // After a loss the same level runs again, with a new random animal.
            StartSacrifice();
        }
    }

    void GameOver()
    {
        text.text = string.Empty;
        Sequence s = DOTween.Sequence();

        // Join starts both fades together, so the panel and text appear over the same second
        // before typing begins.
        s.Join(panel.DOFade(1, 1));
        s.Join(text.DOFade(1, 1));
        s.AppendCallback(() =>
        {
            StartCoroutine(AnimateText(winText));
        });
    }

    IEnumerator AnimateText(string strComplete)
    {
        int i = 0;

        text.text = string.Empty;

        while (i < strComplete.Length)
        {
            text.text += strComplete[i++];
            // Each character of winText waits 0.1 seconds, then a 2-second pause follows the last
            // one.
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(2f);

        DoneAnimatingText();

        yield return null;
    }

    void DoneAnimatingText()
    {
    }

}
