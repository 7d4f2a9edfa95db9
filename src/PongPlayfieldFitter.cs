/*
 * Lays out a Pong field around an orthographic camera. Solid walls run along both sides of the
 * view, goal triggers sit just beyond its top and bottom edges, paddles sit paddleMarginY inside
 * those edges, and the ball's start point lies on the vertical centre line. Apply runs when the
 * component is enabled and when an inspector value changes, in the editor as well as in play mode.
 */
using UnityEngine;

[ExecuteAlways]
public class PongPlayfieldFitter : MonoBehaviour
{
    public Camera cam;

    [Header("Aspect & Camera")]
    public float targetAspect = 9f / 16f;

    [Header("Objects (2D)")]
    public BoxCollider2D leftWall;
    public BoxCollider2D rightWall;
    public BoxCollider2D topGoal;
    public BoxCollider2D bottomGoal;
    public Transform playerPaddle;
    public Transform aiPaddle;
    public Transform ballStart;

    [Header("Sizes")]
    public float wallThickness = 0.3f;
    public float goalThickness = 1f;
    public float paddleMarginY = 2f;
    public float wallInset = 0f;

    public float ballStartYOffset = 0f;

    void OnEnable() { Apply(); }
    void OnValidate() { Apply(); }
    void Update() { }

    void Apply()
    {
        if (!cam) cam = Camera.main;
        if (!cam) return;

        float halfH = cam.orthographicSize;
        // The width comes from targetAspect, not the screen. For example, orthographicSize 8 at
        // 9:16 gives halfW 4.5. The left wall centre then sits at -4.35, the goals centre at ±8.5
        // spanning 8 to 9, and the paddles at ±6.
        float halfW = halfH * targetAspect;

        if (leftWall)
        {
            leftWall.transform.position = new Vector2(-halfW + wallThickness * 0.5f + wallInset, 0f);
            leftWall.size = new Vector2(wallThickness, halfH * 2f);
            leftWall.isTrigger = false;
        }
        if (rightWall)
        {
            rightWall.transform.position = new Vector2(halfW - wallThickness * 0.5f - wallInset, 0f);
            rightWall.size = new Vector2(wallThickness, halfH * 2f);
            rightWall.isTrigger = false;
        }

        if (topGoal)
        {
            topGoal.transform.position = new Vector2(0f, halfH + goalThickness * 0.5f);
            topGoal.size = new Vector2(halfW * 2f, goalThickness);
            topGoal.isTrigger = true;
        }
        if (bottomGoal)
        {
            bottomGoal.transform.position = new Vector2(0f, -halfH - goalThickness * 0.5f);
            bottomGoal.size = new Vector2(halfW * 2f, goalThickness);
            bottomGoal.isTrigger = true;
        }

        if (playerPaddle)
        {
            playerPaddle.position = new Vector2(0f, -halfH + paddleMarginY);
        }
        if (aiPaddle)
        {
            aiPaddle.position = new Vector2(0f, halfH - paddleMarginY);
        }

        if (ballStart)
        {
            ballStart.position = new Vector2(0f, ballStartYOffset);
        }
    }
}
