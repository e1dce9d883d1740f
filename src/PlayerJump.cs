/*
 * Makes the object hop straight up 1.5 seconds after start and after each landing on a "LandArea"
 * collider, stretching it with vertical speed and scaling a shadow by height. Needs a Rigidbody2D
 * on this object or a parent, since Update reads it each frame.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayerJump : MonoBehaviour
{
    public Transform shadow;
    public float scale = 0.6f;

    internal bool isJumping = false;
    internal Rigidbody2D rigidBody;

    void Start()
    {
        if (GetComponentInParent<Rigidbody2D>())
        {
            rigidBody = GetComponentInParent<Rigidbody2D>();
        }

        StartCoroutine("Jump", 1.5f);
    }

    void Update()
    {
        // Vertical velocity stretches one axis and squashes the other: scale 0.6 at y velocity 10
        // gives 0.56 wide and 0.64 tall.
        float sx = scale - (rigidBody.velocity.y * 0.004f);
        float sy = scale + (rigidBody.velocity.y * 0.004f);

        transform.localScale = new Vector2((float)Math.Round(sx, 2), (float)Math.Round(sy, 2));

        if (shadow)
        {
            Vector3 distBetweenPlayer = transform.position - shadow.position;
            // The shadow shrinks with height; 5 units above it gives 1.85 - 0.5 = 1.35.
            float shadowSize = 1.85f - (distBetweenPlayer.y / 10);
            shadow.localScale = new Vector2((float)Math.Round(shadowSize, 2), (float)Math.Round(shadowSize, 2));
            shadow.localPosition = new Vector3(transform.localPosition.x, shadow.localPosition.y, shadow.localPosition.z);
        }

    }

    IEnumerator Jump(float delay)
    {
        yield return new WaitForSeconds(delay);
        isJumping = true;
        rigidBody.velocity = Vector2.up * 10;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (isJumping && coll.gameObject.tag == "LandArea")
        {
            StartCoroutine("Jump", 1.5f);
            // Clearing the flag stops further collisions before the next hop from queuing extra
            // jumps.
            isJumping = false;
        }
    }
}
