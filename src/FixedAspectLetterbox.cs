/*
 * Keeps the main camera at targetAspect by shrinking and centering its normalized viewport rect,
 * leaving bars at the sides or top and bottom; it runs in edit mode too, and Update reapplies when
 * the window no longer matches.
 */
using UnityEngine;

[ExecuteAlways]
public class FixedAspectLetterbox : MonoBehaviour
{
    [Tooltip("固定したいアスペクト比（例 16:9 = 1.7777...）")]
    public float targetAspect = 16f / 9f;

    Camera cam;

    void OnEnable() { cam = Camera.main; Apply(); }
    void OnValidate() { Apply(); }
    void Update()
    {
        // ウィンドウサイズ変更やプレイ中の解像度変更に追随
        if (cam && (cam.rect.width != CalcRect().width || cam.rect.height != CalcRect().height))
            Apply();
    }

    void Apply()
    {
        cam = cam ? cam : Camera.main;
        if (!cam) return;
        cam.rect = CalcRect();
    }

    Rect CalcRect()
    {
        // 実ウィンドウ（またはゲームビュー）のアスペクト
        float screenAspect = (float)Screen.width / Screen.height;

        // A 21:9 window (2.333) with a 16:9 target gives padding 1 − 1.778/2.333 ≈ 0.238, so x is
        // 0.119 and width 0.762.
        if (screenAspect > targetAspect)
        {
            // 横が広い → 左右に黒帯
            float sidePadding = 1f - (targetAspect / screenAspect);
            return new Rect(sidePadding * 0.5f, 0f, 1f - sidePadding, 1f);
        }
        else
        {
            // 縦が広い → 上下に黒帯
            float verticalPadding = 1f - (screenAspect / targetAspect);
            return new Rect(0f, verticalPadding * 0.5f, 1f, 1f - verticalPadding);
        }
    }
}
