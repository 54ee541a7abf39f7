/*
 * Drives one pooled bubble sprite: Init sets its layer, transparency and scale, then starts two
 * DOTween tweens, a linear rise to an upper Y and an endless sine sway on X. When the rise
 * completes, both tweens are killed and the bubble returns to the shared pool.
 */
using UnityEngine;
using DG.Tweening;

public class JarBubble : MonoBehaviour
{
    [Header("Настройки пузырька")] 
    public float swayAmplitude = 0.3f;    // насколько далеко вправо‑влево
    public float swayFrequency = 1f;      // скорость колебаний (чем больше - тем быстрее)

    private SpriteRenderer spriteRenderer;
    private float upperBoundY;
    private Tween moveTween;
    private Tween swayTween;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Init(float upperBound, float alpha, float size, float speed, string sortingLayer)
    {
        upperBoundY = upperBound;
        spriteRenderer.sortingLayerName = sortingLayer;

        var color = spriteRenderer.color;
        // Alpha is capped at 0.75, so a requested 1 becomes 0.75 and negatives become 0.
        color.a = Mathf.Clamp(alpha, 0, 0.75f);
        spriteRenderer.color = color;

        transform.localScale = Vector3.one * size;

        StartFloating(speed);
    }

    private void StartFloating(float speed)
    {
        float distance = upperBoundY - transform.position.y;
        // Duration keeps the rise at constant speed: rising 4 units at speed 2 takes 2 seconds.
        float moveDuration = distance / speed;

        moveTween = transform.DOMoveY(upperBoundY, moveDuration)
            .SetEase(Ease.Linear)
            .OnComplete(ReturnToPool);

        // Колебание по X — через синус
        float startX = transform.position.x;

        // The tweened value is a dummy; the setter runs every frame, computing X from Time.time
        // and forcing Z to 0.
        swayTween = DOTween.To(() => 0f, x =>
            {
                transform.position = new Vector3(
                    startX + Mathf.Sin(Time.time * swayFrequency) * swayAmplitude,
                    transform.position.y,
                    0
                );
            }, 0f, moveDuration)
            .SetLoops(-1, LoopType.Yoyo);
    }

    private void ReturnToPool()
    {
        moveTween?.Kill();
        swayTween?.Kill();
        JarBubblePool.Instance.ReturnBubble(this);
    }

    private void OnDestroy()
    {
        moveTween?.Kill();
        swayTween?.Kill();
    }
}
