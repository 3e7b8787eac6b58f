/*
 * Plays the dialogue that runs before a sacrifice. A title image fades in, the curtain lifts and
 * the title fades away. Then each string in chatList is typed out one character at a time, with
 * the player's saved name put in. ShowCurrentChat and AnimateText call each other through
 * DoneAnimatingText, moving currentChat forward until the list runs out. After that the curtain
 * closes and control passes to StateManager.StartSacrifice. Reset restores the opaque curtain,
 * clears the text and rewinds the index, but it also deactivates the object, so StartConversation
 * re-enables it right after calling Reset.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ConversationConfig
{
    public string playerName;
}

public class ConversationModule : MonoBehaviour
{
    public Image curtain;
    public Text currentText;
    public Image titleImage;
    public List<string> chatList;
    /// <summary>
    /// True only while AnimateText is adding characters, which is the only time FixedUpdate changes
    /// delayTimeMultiplier.
    /// </summary>
    private bool isAnimatingText;
    public float delayTime;
    public float delayTimeMultiplier;
    public float waitBetweenChats;
    public ConversationConfig config;
    public ConversationConfig defaultConfig;
    /// <summary>
    /// Starts at -1 because ShowCurrentChat increments before indexing, so its first call shows
    /// chatList[0].
    /// </summary>
    private int currentChat = -1;
    private string playerName = string.Empty;

    private void Awake()
    {
        Reset();
    }

    public void StartConversation(ConversationConfig cfg = null)
    {
        Reset();
        gameObject.SetActive(true);

        if (cfg == null)
        {
            config = defaultConfig;
        }
        else
        {
            config = cfg;
        }

        FadeOutPanel();

        // Read here and still in time for the first chat, because ShowCurrentChat first runs only
        // after FadeOutPanel's tweens finish, about 6.25 seconds later.
        playerName = PlayerPrefs.GetString("PlayerName");
    }

    void FadeOutPanel()
    {
        Sequence s = DOTween.Sequence();

        s.Append(titleImage.DOFade(1, 0.25f));
        s.Append(curtain.DOFade(0, 2));

        s.AppendInterval(2);

        s.Append(titleImage.DOFade(0, 2));

        s.AppendCallback(() =>
        {
            ShowCurrentChat();
        });
    }

    void DoneChatting()
    {
        Sequence s = DOTween.Sequence();

        s.Append(curtain.DOFade(1, 3));

        s.AppendCallback(() =>
        {
            End();
        });
    }

    void FixedUpdate()
    {
        if (isAnimatingText)
        {
            // Holding Space cuts each per-character wait to 1% of delayTime; for example,
            // delayTime 0.05 becomes 0.0005 seconds, so the line appears almost at once.
            if (Input.GetKey(KeyCode.Space))
            {
                delayTimeMultiplier = 0.01f;
            }
            else
            {
                delayTimeMultiplier = 1;
            }
        }
    }

    void End()
    {
        StateManager.instance.StartSacrifice();
        gameObject.SetActive(false);
    }

    void ShowCurrentChat()
    {
        currentChat++;

        if (currentChat >= chatList.Count)
        {
            DoneChatting();
            return;
        }

        // Every occurrence of the token GANDU in the line is replaced with the name read from
        // PlayerPrefs.
        string chat = chatList[currentChat].Replace("GANDU", playerName);
        Sequence s = DOTween.Sequence();

        // The fade-out takes half the scaled delay, the callback then starts typing, and the
        // fade-in's other half runs while the coroutine types.
        s.Append(currentText.DOFade(0, delayTime * delayTimeMultiplier / 2));
        s.AppendCallback(() =>
        {
            StartCoroutine(AnimateText(chat));
        });
        s.Append(currentText.DOFade(1, delayTime * delayTimeMultiplier / 2));
    }

    void Reset()
    {
        Color c = curtain.color;
        curtain.color = new Color(c.r, c.g, c.b, 1);
        currentText.text = string.Empty;
        currentChat = -1;
        gameObject.SetActive(false);
    }

    void DoneAnimatingText()
    {
        ShowCurrentChat();
    }

    IEnumerator AnimateText(string strComplete)
    {
        int i = 0;

        isAnimatingText = true;
        currentText.text = string.Empty;

        while (i < strComplete.Length)
        {
            currentText.text += strComplete[i++];
            yield return new WaitForSeconds(delayTime * delayTimeMultiplier);
        }

        isAnimatingText = false;
        // Uses whatever multiplier was last set while typing, so holding Space to the end of a
        // line also shortens this pause.
        yield return new WaitForSeconds(waitBetweenChats * delayTimeMultiplier);

        DoneAnimatingText();

        yield return null;
    }
}
