/*
 * Runs one sacrifice scene. StartSacrifice resets the panel, starts a looping noise overlay and
 * fills config from the AnimalDetails entry matching the chosen id. The chat list is picked by the
 * int stored under that animal's setName, and the player's saved name is taken from PlayerPrefs.
 * The curtain then lifts and the chat lines are typed one after another. After the last line, a
 * "Sacrifice ...? (Y/N)" prompt waits for a key. Yes plays a flash that swaps to the dead image,
 * No skips it. Either way the curtain closes and StateManager.StartBattle gets whether the
 * sacrifice happened.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Chat
{
    public string chatString;
    public float duration;
}

[System.Serializable]
public class DeadThing
{
    public AnimalList id;
    public Sprite alterImage;
    public Sprite deadImage;
    public string name;
}

[System.Serializable]
public class SacrificeConfig
{
    public DeadThing thing;
    public List<string> chatConfig;
    public float initialDelay;
    public float initialFadeInTime;
    public float initialChatBoxDelay;
    public float chatFadeInDelay;
    public float waitBetweenChats;
    public float delayTimeInText;
    public string generalName;
    public Ease currentEase;
}

[System.Serializable]
public class AnimalDetails
{
    public string setName;
    public AnimalList id;
    public DeadThing details;
    public List<string> happyChatList;
    public List<string> sadChatList;
}

public class SacrificeModule : MonoBehaviour
{
    public Image curtain;
    public Text currentText;
    public Image TheFlash;
    public Image Noise;
    public Image thing;
    public enum ANSWER
    {
        Yes,
        No
    };

    public enum STATES
    {
        Nothing,
        Conversation,
        Question,
        Answered
    };

    public SacrificeConfig config;
    public SacrificeConfig defaultConfig;
    public STATES currentState;

    public AnimalDetails[] details;

    /// <summary>
    /// Cleared by Reset and set only in DoSacrifice; it is the value passed to StartBattle.
    /// </summary>
    bool didDoSacrifice;

    /// <summary>
    /// Starts at -1 because ShowCurrentChat increments before indexing.
    /// </summary>
    int currentChatNumber = -1;
    public float delayTimeMultiplier = 1;
    /// <summary>
    /// Kept so a new StartNoise can kill the previous infinite loop before starting another.
    /// </summary>
    Sequence noiseSequence;

    void Awake()
    {
        Reset();
    }

    void SetThing()
    {
        thing.sprite = config.thing.alterImage;
    }

    void StartNoise()
    {
        // The overlay starts at alpha 0.2, rises to 0.4 over 5 seconds with InSine, falls back
        // over 5 seconds with OutSine, and repeats without end.
        Color c = Noise.color;

        Noise.color = new Color(c.r, c.g, c.b, 0.2f);

        if (noiseSequence != null)
        {
            noiseSequence.Kill();
        }
        Sequence s = DOTween.Sequence();
        noiseSequence = s;

        s.Append(Noise.DOFade(0.4f, 5).SetEase(Ease.InSine));
        s.Append(Noise.DOFade(0.2f, 5).SetEase(Ease.OutSine));

        s.SetLoops(-1);
    }

    void LateUpdate()
    {
        // Space changes the typing speed only during Conversation; in the other states the
        // multiplier keeps its last value.
        if (currentState == STATES.Conversation)
        {
            if (Input.GetKey(KeyCode.Space))
            {
                delayTimeMultiplier = 0.2f;
            }
            else
            {
                delayTimeMultiplier = 1;
            }
        }

        if (currentState == STATES.Question)
        {
            if (Input.GetKeyDown(KeyCode.Y))
            {
                AnswerQuestion(ANSWER.Yes);
            }
            if (Input.GetKeyDown(KeyCode.N))
            {
                AnswerQuestion(ANSWER.No);
            }
        }
    }

    void AnswerQuestion(ANSWER ans)
    {
        // Set first, so later Y or N presses no longer reach AnswerQuestion.
        currentState = STATES.Answered;

        if (ans == ANSWER.Yes)
        {
            DoSacrifice();
        }
        else
        {
            EndSacrifice();
        }

    }

    void DoSacrifice()
    {
        didDoSacrifice = true;
        Sequence s = DOTween.Sequence();

        // The flash goes fully opaque in 0.5 seconds using the configured ease.
        s.Append(TheFlash.DOFade(1, 0.5f).SetEase(config.currentEase));
        s.AppendCallback(() =>
        {
            // The sprite is swapped while the flash covers the image, then the flash fades over 2
            // seconds.
            thing.sprite = config.thing.deadImage;
        });
        s.Append(TheFlash.DOFade(0, 2));
        s.AppendInterval(2);
        s.AppendCallback(() =>
        {
            EndSacrifice();
        });
    }

    void EndSacrifice()
    {
        Sequence s = DOTween.Sequence();

        s.Append(curtain.DOFade(1, 3));

        s.AppendCallback(() =>
        {
            End();
        });
    }

    void End()
    {
        StateManager.instance.StartBattle(didDoSacrifice);
        gameObject.SetActive(false);
    }

    void SetupDetails(AnimalList l)
    {
        AnimalDetails d = new AnimalDetails();

        // Without a break, the last entry whose id matches wins; with no match, the blank
        // AnimalDetails created above is used.
        for (int i = 0; i < details.Length; i++)
        {
            if (details[i].id == l)
            {
                d = details[i];
            }
        }

        // GetInt returns 0 for a missing key, so any value other than 1, including nothing stored,
        // selects sadChatList.
        int happy = PlayerPrefs.GetInt(d.setName);

        if (happy == 1)
        {
            config.chatConfig = d.happyChatList;
        }
        else
        {
            config.chatConfig = d.sadChatList;
        }

        config.generalName = PlayerPrefs.GetString("PlayerName");

        config.thing = d.details;
    }

    public void StartSacrifice(AnimalList l)
    {
        Reset();

        gameObject.SetActive(true);
        StartNoise();

        currentState = STATES.Conversation;
        // SacrificeConfig is a class, so config now refers to the same object as defaultConfig,
        // and SetupDetails writes into it.
        config = defaultConfig;

        SetupDetails(l);
        SetThing();
        FadeInCanvas();
    }

    void FadeInCanvas()
    {
        Sequence s = DOTween.Sequence();

        s.AppendInterval(config.initialDelay);
        s.Append(curtain.DOFade(0, config.initialFadeInTime));
        s.AppendCallback(() =>
        {
            StartConversation();
        });
    }

    void StartConversation()
    {
        ShowCurrentChat();
    }

    void ShowCurrentChat()
    {
        currentChatNumber++;

        // Once every chat line has been shown, the scene moves to the Y/N prompt.
        if (currentChatNumber >= config.chatConfig.Count)
        {
            AskQuestion();
            return;
        }
        // GANDU in the line is replaced with the name read in SetupDetails.
        string chat = config.chatConfig[currentChatNumber].Replace("GANDU", config.generalName);
        Sequence s = DOTween.Sequence();

        s.Append(currentText.DOFade(0, config.chatFadeInDelay * delayTimeMultiplier / 2));
        s.AppendCallback(() =>
        {
            StartCoroutine(AnimateText(chat));
        });
        s.Append(currentText.DOFade(1, config.chatFadeInDelay * delayTimeMultiplier / 2));
    }

    void AskQuestion()
    {
        // Set before the prompt fades in, so Y and N are accepted from this point on.
        currentState = STATES.Question;

        Sequence s = DOTween.Sequence();

        s.Append(currentText.DOFade(0, 1));
        // The pause scales with the multiplier last set during the conversation, for example 0.4
        // seconds if Space was held.
        s.AppendInterval(2 * delayTimeMultiplier);
        s.AppendCallback(() =>
        {
            currentText.text = "Sacrifice " + config.thing.name + "? (Y/N)";
        });
        s.Append(currentText.DOFade(1, 2));
    }

    void Reset()
    {
        // Deactivates the object, hides the flash and makes the curtain opaque, so each
        // StartSacrifice begins from a covered screen.
        gameObject.SetActive(false);

        currentChatNumber = -1;
        currentText.text = string.Empty;
        currentState = STATES.Nothing;
        didDoSacrifice = false;

        Color c = TheFlash.color;
        TheFlash.color = new Color(c.r, c.g, c.b, 0);

        Color cu = this.curtain.color;
        this.curtain.color = new Color(cu.r, cu.g, cu.b, 1);
    }

    void DoneAnimatingText()
    {
        ShowCurrentChat();
    }

    IEnumerator AnimateText(string strComplete)
    {
        int i = 0;

        currentText.text = string.Empty;

        while (i < strComplete.Length)
        {
            currentText.text += strComplete[i++];
            yield return new WaitForSeconds(config.delayTimeInText * delayTimeMultiplier);
        }

        // The pause after a line also scales with the multiplier, so holding Space shortens it as
        // well.
        yield return new WaitForSeconds(config.waitBetweenChats * delayTimeMultiplier);

        DoneAnimatingText();

        yield return null;
    }
}
