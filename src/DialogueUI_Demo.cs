/*
 * Runs a click-through dialogue panel that shows a list of lines one at a time, revealing each
 * body character by character in a coroutine and optionally cross-fading the portrait. Update
 * polls Enter or left click and, unless input is locked, either completes the current reveal or
 * advances. Advancing past the last line hides the panel and asks FlowManager to load the next
 * scene. A line flagged for the demo ending hands control to a DemoEnding in the scene instead.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueUI_Demo : MonoBehaviour
{
    // ====== 参照UI ======
    [Header("UI References")]
    public TextMeshProUGUI nameText;     // 話者名（TMP）
    public TextMeshProUGUI bodyText;     // セリフ（TMP）
    public TextMeshProUGUI nextIndicator; // ▼ 次へ誘導（任意）

    [Header("Portrait")]
    public Image portraitImage;         // キャラ絵（任意）
    public float fadeDuration = 0.20f;   // キャラ絵のクロスフェード時間

    // ====== タイプライター ======
    [Header("Typewriter")]
    public float charsPerSecond = 40f;   // 1秒あたりの表示文字数
    public float punctuationHold = 0.15f; // 句読点で少し間を置く（任意）

    // ====== 入力誤検知ガード ======
    [Header("Flow Comfort")]
    public float postFinishInputLock = 0.35f; // 全文表示直後の入力無視秒
    public bool consumeAdvanceOnLineStart = true; // 新しい行に進んだ瞬間の入力消費

    [Header("Behaviour")]
    public bool autoStartOnEnable = true;

    [System.Serializable]
    public class Line
    {
        public string speaker;
        [TextArea(2, 5)] public string text;
        public Sprite portrait;
        /// <summary>
        /// When set, the line's name, hidden body and portrait are applied but no typewriter runs,
        /// and EndDialogue is never reached from this line.
        /// </summary>
        public bool triggerDemoEnding;   // デモ終了演出を起動（このLineで）
        public bool fade = true;

       
    }

    [Header("Content")]
    public List<Line> lines = new List<Line>();   // 外から渡して使う場合は StartDialogue() 推奨

    // ====== 内部状態 ======
    int index = -1;
    bool isTyping = false;
    Coroutine typingRoutine;
    Coroutine fadeRoutine;
    /// <summary>
    /// Deadline in unscaled time, so locks still expire while Time.timeScale is 0; each LockInput
    /// call replaces it rather than extending it.
    /// </summary>
    float lockUntilTime = 0f;

    void LockInput(float sec)
    {
        lockUntilTime = Time.unscaledTime + Mathf.Max(0f, sec);
    }

    bool IsLocked()
    {
        return Time.unscaledTime < lockUntilTime;
    }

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
        if (IsLocked()) return;

        // Enter またはマウスクリックで送り
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0))
        {
            OnAdvanceRequested();
        }
    }

    // 外部（FlowManager経由の各シーン）から台詞配列を流し込む公開API
    public void StartDialogue(List<Line> sequence)
    {
        lines = sequence;
        index = -1;
        SetVisible(true);
        // Showing a hidden panel may already have shown line 0 through OnEnable.
        if (index == -1) ShowNext();
    }

    // 進行要求（クリック or Enter）
    void OnAdvanceRequested()
    {
        if (lines == null || lines.Count == 0) return;

        // A click during the reveal only completes the text; the 0.12 s lock set there keeps the
        // next frames' presses from also advancing.
        if (isTyping)
        {
            // まだ表示中なら全文表示にするだけ
            FinishTypingInstant();
        }
        else
        {
            // 次の行
            ShowNext();
        }
    }

    void ShowNext()
    {
        index++;
        // Running past the last line, including on an empty list, ends the dialogue and triggers
        // the scene change.
        if (index >= lines.Count)
        {
            EndDialogue();
            return;
        }

        // 行が切り替わったら一瞬の入力を無視（誤送り防止）
        if (consumeAdvanceOnLineStart) LockInput(0.12f);

        var line = lines[index];

        // 名前
        if (nameText) nameText.text = line.speaker ?? "";

        // 本文（非表示状態でセット）
        if (bodyText)
        {
            // Zeroed before the text is set so the new line never flashes in full before the
            // typewriter starts.
            bodyText.maxVisibleCharacters = 0;
            bodyText.SetText(line.text ?? "");
            bodyText.ForceMeshUpdate();
        }

        // キャラ絵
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

        // デモ終了演出を伴う場合はそちらを開始
        if (line.triggerDemoEnding)
        {
            StartCoroutine(StartDemoEndingNow());
            return;
        }

        // テキストのタイプライター
        if (typingRoutine != null) StopCoroutine(typingRoutine);
        typingRoutine = StartCoroutine(Typewriter(bodyText));
    }

    IEnumerator Typewriter(TextMeshProUGUI tmp)
    {
        isTyping = true;
        if (nextIndicator) nextIndicator.gameObject.SetActive(false);

        tmp.maxVisibleCharacters = 0;
        tmp.ForceMeshUpdate();

        int total = tmp.textInfo.characterCount;
        // At 40 chars/s each character waits 0.025 s, so a 20-character line without punctuation
        // takes about 0.5 s; a rate of 0 or less gives a delay of 0.
        float perChar = (charsPerSecond > 0f) ? (1f / charsPerSecond) : 0f;

        for (int i = 0; i < total; i++)
        {
            tmp.maxVisibleCharacters = i + 1;

            // 句読点の“間”演出（任意）
            char c = tmp.textInfo.characterInfo[i].character;
            if ("、。,.!？…".Contains(c.ToString()))
                yield return new WaitForSecondsRealtime(punctuationHold);
            else
                yield return new WaitForSecondsRealtime(perChar);
        }

        isTyping = false;
        if (nextIndicator) nextIndicator.gameObject.SetActive(true);
        // After a natural finish, input is ignored for postFinishInputLock seconds so a late click
        // doesn't skip the line just completed.
        LockInput(postFinishInputLock);
    }


    void FinishTypingInstant()
    {
        if (bodyText == null) return;

        if (typingRoutine != null) StopCoroutine(typingRoutine);

        bodyText.ForceMeshUpdate();
        bodyText.maxVisibleCharacters = bodyText.textInfo.characterCount;

        isTyping = false;
        if (nextIndicator) nextIndicator.gameObject.SetActive(true);
        LockInput(0.12f);
    }

    void EndDialogue()
    {
        // Deactivating the object also stops its running coroutines before the scene load.
        SetVisible(false);
        index = -1;
        isTyping = false;

        // シーン遷移
        FlowManager.LoadNext();
    }

    void SetVisible(bool v)
    {
        // このスクリプトのGameObject自身の表示を切り替える
        gameObject.SetActive(v);
    }

    // 簡易クロスフェード用（画像だけ）
    IEnumerator FadeSwap(Sprite next)
    {
        float t = 0;
        float a0 = portraitImage.color.a;

        // Fades out from the current alpha to 0, swaps the sprite, then fades in to 1, each phase
        // over fadeDuration; with 0.2 s the swap takes about 0.4 s, and with 0 or less both loops
        // are skipped.
        while (t < fadeDuration)
        {
            t += Time.unscaledDeltaTime;
            float a = 1f - Mathf.Clamp01(t / fadeDuration);
            SetAlpha(portraitImage, a0 * a);
            yield return null;
        }

        portraitImage.sprite = next;
        portraitImage.preserveAspect = true;

        t = 0;
        while (t < fadeDuration)
        {
            t += Time.unscaledDeltaTime;
            float a = Mathf.Clamp01(t / fadeDuration);
            SetAlpha(portraitImage, Mathf.Lerp(0f, 1f, a));
            yield return null;
        }

        SetAlpha(portraitImage, 1f);
    }

    // デモ終了演出をここから直接開始する
    IEnumerator StartDemoEndingNow()
    {
        // 少しだけ演出の時間枠
        LockInput(0.2f);

        // 親の CanvasGroup があればフェードアウト
        var cg = GetComponentInParent<CanvasGroup>();
        if (cg)
        {
            float t = 0, d = 0.2f;
            float a0 = cg.alpha;
            while (t < d) { t += Time.unscaledDeltaTime; cg.alpha = Mathf.Lerp(a0, 0f, t / d); yield return null; }
            cg.alpha = 0f;
        }

        // シーン内にあるデモ終了演出
        var ending = FindObjectOfType<DemoEnding>();
        // With no DemoEnding in the scene, the panel simply disappears and no scene change is
        // requested.
        if (ending) ending.PlayEnding();

        gameObject.SetActive(false);
    }

    void SetAlpha(Image img, float a)
    {
        var c = img.color;
        c.a = a;
        img.color = c;
    }
}
