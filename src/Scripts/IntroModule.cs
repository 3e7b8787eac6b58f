/*
 * Runs the first-time intro. The curtain lifts and chatList[0] is typed out, then the text gives
 * way to a name field. Once a name is entered, the remaining chatList entries are typed one by
 * one. Entries marked expectAnswer pause for a Y or N key, and the answer is stored in PlayerPrefs
 * under the entry's setName. Other entries wait their waitTime before moving on. currentState
 * decides what DoneAnimatingText does next and what LateUpdate polls for. At the end the curtain
 * closes, the name is saved, and StateManager takes over.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ChatQuestion
{
    public string chat;
    public bool expectAnswer;
    public float waitTime;
    public string setName;
}

public class IntroModule : MonoBehaviour
{
    public Text mainText;
    public Image curtain;
    public InputField inputName;
    public List<ChatQuestion> chatList;

    public float delayTimeMultiplier = 1;
    public float waitBetweenSentences = 2;
    public float delayTime;

    /// <summary>
    /// InitialQuestion covers the opening line, WaitingForName the name field, Conversation the
    /// typed entries, and WaitingForAnswer a pending Y/N.
    /// </summary>
    public STATES currentState;
    public enum STATES
    {
        InitialQuestion,
        WaitingForName,
        Conversation,
        WaitingForAnswer
    };

    public string playerName;

    CanvasGroup inputNameCanvasGroup;

    public bool isAnimatingText;
    /// <summary>
    /// Index into chatList; AskQuestions increments it before reading.
    /// </summary>
    public int currentQuestion;

    public enum ANSWERS
    {
        Yes,
        No
    };

    void Awake()
    {
        inputNameCanvasGroup = inputName.GetComponent<CanvasGroup>();
    }

    void Start()
    {
    }

    public void StartIntro()
    {
        Reset();
        gameObject.SetActive(true);

        FadeOutPanel();
    }

    void AskInitialQuestion()
    {
        // chatList[0] is shown only here; currentQuestion is 0 afterwards and AskQuestions
        // increments it first, so entry 0 is not shown again.
        StartCoroutine(AnimateText(chatList[0].chat));
    }

    void DoneAnimatingText()
    {
        // After the opening line the list does not advance; the text fades out and the name field
        // appears instead.
        if (currentState == STATES.InitialQuestion)
        {
            GetName();
            currentQuestion = 0;
        }

        if (currentState == STATES.Conversation)
        {
            if (chatList[currentQuestion].expectAnswer)
            {
                GetAnswer();
            }
            else
            {
                Sequence s = DOTween.Sequence();

                // The next entry starts only after this entry's own waitTime, counted from the end
                // of the typing pause.
                s.AppendInterval(chatList[currentQuestion].waitTime);
                s.AppendCallback(() =>
                {
                    AskQuestions();
                });
            }
        }
    }

    void GetAnswer()
    {
        // Only changes state; LateUpdate then polls Y and N each frame and calls AnswerGiven.
        currentState = STATES.WaitingForAnswer;
    }

    void AnswerGiven(ANSWERS ans)
    {
        ProcessAnswer(ans);
        AskQuestions();
    }

    void ProcessAnswer(ANSWERS ans)
    {
        string setName = chatList[currentQuestion].setName;

        // Entries with an empty setName are asked but not recorded; otherwise Yes stores 1 and No
        // stores 0, the int that SacrificeModule.SetupDetails later checks for 1 to pick its happy
        // chat list.
        if (setName != string.Empty)
        {
            PlayerPrefs.SetInt(setName, (ans == ANSWERS.Yes) ? 1 : 0);
        }
    }

    void StartConversation()
    {
        currentState = STATES.Conversation;
        // Disabling the field stops it taking input once the conversation starts.
        inputName.enabled = false;
        mainText.text = string.Empty;

        Sequence s = DOTween.Sequence();

        s.Append(inputNameCanvasGroup.DOFade(0, 0.5f));
        s.AppendCallback(() =>
        {
            AskQuestions();
        });
    }

    void AskQuestions()
    {
        currentQuestion++;
        // Also switches back from WaitingForAnswer, so Y and N are ignored until the next entry
        // that expects an answer has been typed out.
        currentState = STATES.Conversation;

        if (currentQuestion >= chatList.Count)
        {
            DoneAskingQuestions();
            return;
        }

        string chat = chatList[currentQuestion].chat.Replace("GANDU", playerName);
        Sequence s = DOTween.Sequence();

        s.Append(mainText.DOFade(0, delayTime * delayTimeMultiplier / 2));
        s.AppendCallback(() =>
        {
            StartCoroutine(AnimateText(chat));
        });
        s.Append(mainText.DOFade(1, delayTime * delayTimeMultiplier / 2));
    }

    void DoneAskingQuestions()
    {
        Sequence s = DOTween.Sequence();

        s.Append(curtain.DOFade(1, 2));
        s.AppendCallback(() =>
        {
            End();
        });
    }

    void End()
    {
        // ConversationModule and SacrificeModule both read this key to put the name into their
        // text.
        PlayerPrefs.SetString("PlayerName", playerName);
        StateManager.instance.StartConversation(playerName);
    }

    void GetName()
    {
        Sequence s = DOTween.Sequence();

        s.Append(mainText.DOFade(0, 0.5f));
        s.Append(inputNameCanvasGroup.DOFade(1, 0.2f));
        s.AppendCallback(() =>
        {
            inputName.enabled = true;
            inputName.Select();
            inputName.ActivateInputField();
        });

        // Set immediately, before the fades finish, so LateUpdate starts keeping the field focused
        // at once.
        currentState = STATES.WaitingForName;
    }

    void FadeOutPanel()
    {
        Sequence s = DOTween.Sequence();

        s.AppendInterval(0.5f);
        s.Append(curtain.DOFade(0, 1));
        s.AppendCallback(() =>
        {
            AskInitialQuestion();
        });
    }

    public void OnEnterName(string name)
    {
        // Takes the name from the field's current text rather than from the parameter.
        playerName = inputName.text;

        StartConversation();
    }

    void LateUpdate()
    {
        if (isAnimatingText)
        {
            if (Input.GetKey(KeyCode.Space))
            {
                // While typing, holding Space makes each character wait 0.2 of delayTime.
                delayTimeMultiplier = 0.2f;
            }
            else
            {
                delayTimeMultiplier = 1;
            }
        }

        if (currentState == STATES.WaitingForAnswer)
        {
            if (Input.GetKeyDown(KeyCode.Y))
            {
                AnswerGiven(ANSWERS.Yes);
            }
            if (Input.GetKeyDown(KeyCode.N))
            {
                AnswerGiven(ANSWERS.No);
            }
        }

        if (currentState == STATES.WaitingForName)
        {
            // Reactivates the field whenever it loses focus, so typing always goes into it while a
            // name is expected.
            if (!inputName.isFocused)
            {
                inputName.ActivateInputField();
            }
        }
    }

    /// <summary>
    /// Besides clearing text and restoring the opaque curtain, this deactivates the object, which
    /// is why StartIntro re-enables it afterwards.
    /// </summary>
    public void Reset()
    {
        gameObject.SetActive(false);
        mainText.text = string.Empty;
        Color c = curtain.color;
        curtain.color = new Color(c.r, c.g, c.b, 1);
        currentState = STATES.InitialQuestion;
        inputName.enabled = false;
        inputNameCanvasGroup.alpha = 0;
        currentQuestion = 0;
    }

    IEnumerator AnimateText(string strComplete)
    {
        int i = 0;

        mainText.text = string.Empty;
        isAnimatingText = true;

        while (i < strComplete.Length)
        {
            mainText.text += strComplete[i++];
            yield return new WaitForSeconds(delayTime * delayTimeMultiplier);
        }

        // Not scaled by delayTimeMultiplier, so Space does not shorten this pause.
        yield return new WaitForSeconds(waitBetweenSentences);

        // isAnimatingText stays true through the pause and is cleared only after DoneAnimatingText
        // has queued the next step.
        DoneAnimatingText();

        isAnimatingText = false;

        yield return null;
    }
}
