/*
 * Pulses a TextMeshPro label's alpha between minAlpha and maxAlpha on a cosine wave driven by
 * unscaled time, so it keeps blinking while the game is paused; the color captured in Awake is
 * reused each frame with only alpha changed.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TMPBlink : MonoBehaviour
{
    [Header("Blink Settings")]
    public float period = 1.2f;          // 1周期（秒）
    [Range(0f, 1f)] public float minAlpha = 0.2f;  // 一番暗いときの透明度
    [Range(0f, 1f)] public float maxAlpha = 1.0f;  // 一番明るいときの透明度
    public TextMeshProUGUI target;                 // 明滅させるテキスト（未設定なら自動取得）

    private Color baseColor;

    void Awake()
    {
        if (!target) target = GetComponent<TextMeshProUGUI>();
        baseColor = target ? target.color : Color.white; // 現在の色を保存
    }

    void OnEnable()
    {
        StartCoroutine(BlinkLoop());
    }

    void OnDisable()
    {
        // 止める時は元の色（アルファ=1）に戻しておくときれいに見える
        StopAllCoroutines();
        if (target)
        {
            var c = baseColor;
            c.a = 1f;
            target.color = c;
        }
    }

    IEnumerator BlinkLoop()
    {
        while (true)
        {
            // cos を 0〜1 にして minAlpha〜maxAlpha に線形補間
            float t = (Mathf.Cos(2f * Mathf.PI / period * Time.unscaledTime) + 1f) * 0.5f;
            float a = Mathf.Lerp(minAlpha, maxAlpha, t);

            var c = baseColor;
            c.a = a;

            if (target) target.color = c;

            yield return null; // ポーズ中も動かしたいので unscaledTime を使用
        }
    }
}
