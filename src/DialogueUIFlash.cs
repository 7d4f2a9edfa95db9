/*
 * Plays dialogue lines on a UI panel and can blink an overlay image for lines marked flash. Each
 * line sets the speaker name, swaps the portrait with or without a fade, optionally starts the
 * blink, and reveals the body text character by character in unscaled real time. Enter or a left
 * click completes a line still being typed, and otherwise moves to the next line. After the last
 * line the panel deactivates and FlowManager.LoadNext is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// Dialogue: Name(TMP) + Body(TMP) + Portrait(Image) + Flash(Image)
/// - 有効化時に自動再生
public class DialogueUIFlash : MonoBehaviour
{
    [Header("UI References")]
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI bodyText;
    public TextMeshProUGUI nextIndicator;  // 文末の▶▶（任意）

    [Header("Portrait")]
    public UnityEngine.UI.Image portraitImage;      // 会話先の立ち絵
    public float fadeDuration = 0.2f;               // フェード時間（演出）

    [Header("Flash Effect")]
    public UnityEngine.UI.Image flashOverlay;
    public float flashAlpha = 0.9f;
    public float flashOnDuration = 0.06f;
    public float flashOffInterval = 0.03f;
    public int flashCount = 2;


    [Header("Typewriter")]
    public float charsPerSecond = 40f;              // 1秒に表示する文字数
    public float punctuationHold = 0.15f;           // 句読点で少し間を空ける

    [Header("Behaviour")]
    public bool autoStartOnEnable = true;           // 有効化時に自動で始める
    public List<Line> lines = new List<Line>();

    [System.Serializable]
    public class Line
    {
        public string speaker;
        [TextArea(2, 5)]
        public string text;
        public Sprite portrait;
        public bool flash;
        public bool fade = true;
    }

    /// <summary>
    /// Index of the line on screen; -1 means none yet, because ShowNext increments before reading.
    /// </summary>
    private int index = -1;
    private bool isTyping = false;
    private Coroutine typingRoutine = null;
    private Coroutine fadeRoutine = null;
    private Coroutine flashRoutine = null;

    /// <summary>
    /// Runs on each activation, including the one caused by StartDialogue's SetVisible(true). An
    /// auto-start panel therefore restarts from its first line whenever it is shown again.
    /// </summary>
    void OnEnable()
    {
        if (autoStartOnEnable && lines.Count > 0)
        {
            StartDialogue(lines);
        }
        else
        {
            SetVisible(true);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0))
        {
            OnAdvanceRequested();
        }
    }

    public void StartDialogue(List<Line> sequence)
    {
        lines = sequence;
        index = -1;
        SetVisible(true);
        // Showing a hidden panel may already have shown line 0 through OnEnable.
        if (index == -1) ShowNext();
    }

    private void OnAdvanceRequested()
    {
        if (lines == null || lines.Count == 0) return;

        if (isTyping)
        {
            FinishTypingInstant();
        }
        else
        {
            ShowNext();
        }
    }

    private void ShowNext()
    {
        index++;
        // Advancing past the last line ends the dialogue. With three lines, the fourth advance
        // gets index 3 and calls EndDialogue.
        if (index >= lines.Count)
        {
            EndDialogue();
            return;
        }

        var line = lines[index];

        // 話者名
        if (nameText) nameText.text = line.speaker ?? "";

        // 本文リセット
        if (bodyText)
        {
            bodyText.maxVisibleCharacters = 0;
            bodyText.SetText(line.text ?? "");
            bodyText.ForceMeshUpdate();
        }

        // 立ち絵（フェード／即時）
        if (portraitImage && line.portrait)
        {
            if (line.fade)
            {
                if (fadeRoutine != null) StopCoroutine(fadeRoutine);
                fadeRoutine = StartCoroutine(FadeSwap(line.portrait));
            }
            else
            {
                portraitImage.sprite = line.portrait;
                portraitImage.preserveAspect = true;
                SetAlpha(portraitImage, 1f);
            }
        }

        // flash（背景を瞬間的に照らす）
        if (line.flash && flashOverlay)
        {
            // Restarting stops any blink in progress. The new blink sets its own alphas and ends
            // at 0, so the overlay is not left lit.
            if (flashRoutine != null) StopCoroutine(flashRoutine);
            flashRoutine = StartCoroutine(FlashBlink());
        }

        // タイプライター
        if (typingRoutine != null) StopCoroutine(typingRoutine);
        // Stopping the previous typewriter keeps two coroutines from writing maxVisibleCharacters
        // at once.
        typingRoutine = StartCoroutine(Typewriter(bodyText));
    }

    private IEnumerator Typewriter(TextMeshProUGUI tmp)
    {
        isTyping = true;
        if (nextIndicator) nextIndicator.gameObject.SetActive(false);

        tmp.maxVisibleCharacters = 0;
        // ForceMeshUpdate refreshes textInfo so characterCount matches the text just set.
        tmp.ForceMeshUpdate();
        int total = tmp.textInfo.characterCount;

        // At 40 characters per second, each character waits 0.025 s. Zero or less gives no delay.
        float delay = (charsPerSecond <= 0f) ? 0f : (1f / charsPerSecond);

        for (int i = 0; i < total; i++)
        {
            tmp.maxVisibleCharacters = i + 1;
            char c = tmp.textInfo.characterInfo[i].character;

            // Listed punctuation waits punctuationHold in place of the per-character delay.
            if ("、。,.!？…".Contains(c.ToString()))
            {
                yield return new WaitForSecondsRealtime(punctuationHold);
            }
            else
            {
                yield return new WaitForSecondsRealtime(delay);
            }
        }

        isTyping = false;
        if (nextIndicator) nextIndicator.gameObject.SetActive(true);
    }

    /// スキップ（Enter/クリック）時に即全表示
    private void FinishTypingInstant()
    {
        if (bodyText == null) return;

        if (typingRoutine != null) StopCoroutine(typingRoutine);

        bodyText.ForceMeshUpdate();
        // Reveals every character at once; the line stays until the next advance calls ShowNext.
        bodyText.maxVisibleCharacters = bodyText.textInfo.characterCount;

        isTyping = false;
        if (nextIndicator) nextIndicator.gameObject.SetActive(true);
    }

    private void EndDialogue()
    {
        SetVisible(false);
        index = -1;
        isTyping = false;

        FlowManager.LoadNext();
    }

    private void SetVisible(bool v)
    {
        gameObject.SetActive(v);
    }

    private IEnumerator FadeSwap(Sprite next)
    {
        // フェードアウト
        float t = 0f;
        // The fade-out starts from the current alpha, so an interrupted swap continues from its
        // partly faded level. A full swap takes two fadeDuration periods.
        float a0 = portraitImage.color.a;
        while (t < fadeDuration)
        {
            t += Time.unscaledDeltaTime;
            float a = 1f - Mathf.Clamp01(t / fadeDuration);
            SetAlpha(portraitImage, a0 * a);
            yield return null;
        }

        portraitImage.sprite = next;
        portraitImage.preserveAspect = true;

        // フェードイン
        t = 0f;
        while (t < fadeDuration)
        {
            t += Time.unscaledDeltaTime;
            float a = Mathf.Clamp01(t / fadeDuration);
            SetAlpha(portraitImage, Mathf.Lerp(0f, 1f, a));
            yield return null;
        }
        SetAlpha(portraitImage, 1f);
    }

    private IEnumerator FlashBlink()
    {
        // At least one blink runs even when flashCount is zero or negative. With the defaults the
        // overlay is on for 0.06 s, off for 0.03 s, on for 0.06 s, then off, about 0.15 s in all.
        int count = Mathf.Max(1, flashCount);
        for (int i = 0; i < count; i++)
        {
            SetAlpha(flashOverlay, flashAlpha);
            yield return new WaitForSecondsRealtime(Mathf.Max(0f, flashOnDuration));
            SetAlpha(flashOverlay, 0f);

            // There is no gap after the final blink, so the routine ends as soon as the overlay
            // goes dark.
            if (i < count - 1)
                yield return new WaitForSecondsRealtime(Mathf.Max(0f, flashOffInterval));
        }
    }

    /// <summary>
    /// Takes any Graphic, so the portrait Image and the flash overlay share it.
    /// </summary>
    private void SetAlpha(UnityEngine.UI.Graphic g, float a)
    {
        var c = g.color;
        c.a = a;
        g.color = c;
    }


}
