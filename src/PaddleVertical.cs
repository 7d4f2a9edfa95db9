/*
 * Moves the player paddle sideways from the Horizontal input axis at moveSpeed units per second,
 * clamped to ±clampX, with Y kept fixed.
 */
using UnityEngine;

public class PaddleVertical : MonoBehaviour
{
    public float moveSpeed = 8f;
    public float clampX = 2.5f;

    Rigidbody2D rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        // 水平入力のみ
        float h = Input.GetAxisRaw("Horizontal");

        // 水平方向の移動
        float newX = rb.position.x + h * moveSpeed * Time.fixedDeltaTime;
        newX = Mathf.Clamp(newX, -clampX, clampX);

        rb.MovePosition(new Vector2(newX, rb.position.y));
    }
}
