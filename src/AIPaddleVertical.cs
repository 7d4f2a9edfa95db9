/*
 * Moves an AI paddle sideways each physics step toward the ball's X, limited to ±clampX and to
 * moveSpeed units per second, keeping its Y fixed.
 */
using UnityEngine;

public class AIPaddleVertical : MonoBehaviour
{
    public float moveSpeed = 2f;
    public float clampX = 2.5f;

    public Transform ball;

    private Rigidbody2D rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (!ball) return;

        // ボールのXに寄せる（XだけRigidbodyで動かす）
        float targetX = Mathf.Clamp(ball.position.x, -clampX, clampX);
        float nextX = Mathf.MoveTowards(rb.position.x, targetX, moveSpeed * Time.fixedDeltaTime);

        rb.MovePosition(new Vector2(nextX, rb.position.y));
    }
}
