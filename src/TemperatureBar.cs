/*
 * Shows a spawner's temperature, read each frame as a 0–1 value, as a tweened fill, a colour band
 * and a blink at the critical level. isBlinking is shared so that only BlinkRoutine colours the
 * sprite while blinking. currentColor keeps the latest band colour so the bar can return to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using TMPro;


public class TemperatureBar : MonoBehaviour
{
    [Header("Компоненты")]


    public SpriteRenderer fillImageSprite;
    public SpriteFillURP fillImageFiller;

    [Header("Связи")]
    public JarBubbleSpawner spawner;

    [Header("Настройки цвета")]
    public Color coldColor = new Color(0, 0.5f, 1f);
    public Color warmColor = new Color(1f, 0.8f, 0f);
    public Color hotColor = new Color(1f, 0.4f, 0f);
    public Color criticalColor = Color.red;

    [Header("Градиентные переходы")]
    [Range(0, 1)] public float coldToWarmThreshold = 0.3f;
    [Range(0, 1)] public float warmToHotThreshold = 0.6f;
    [Range(0, 1)] public float criticalThreshold = 0.85f;
    /// <summary>
    /// This is the width of the blend zone just below each threshold. With the defaults the bar is
    /// cold below 0.2, warm from 0.3 to 0.5, and hot from 0.6 to 0.75, blending in between.
    /// </summary>
    public float offset = 0.1f;

    [Header("Мигание")]
    public float slowBlinkRate = 0.5f;
    public float fastBlinkRate = 0.15f;
    /// <summary>
    /// This is the rate of the running blink loop, and it is 0 when the bar is not blinking.
    /// </summary>
    public float currentblinkRate;

    private float targetFillAmount;

    private Coroutine blinkCoroutine;
    private Color currentColor; 
    private bool isBlinking = false;

    void Start()
    {
        if (spawner == null)
        {
            // Falls back to a spawner on the same GameObject when none is assigned.
            spawner = GetComponent<JarBubbleSpawner>();
        }

  
    }
    public void Update()
    {
        UpdateTemperatureBar(spawner.temperature);
    }

    void UpdateTemperatureBar(float normalizedTemp)
    {
        targetFillAmount = normalizedTemp;

        // The tween starts from the fill currently shown, so the bar eases toward the latest
        // reading over 0.3 s.
        DOTween.To(() => fillImageFiller.GetCurrentFill(),
            x => fillImageFiller.SetFillAmount(x),
            targetFillAmount, 0.3f).SetTarget(fillImageFiller);

        // Colour runs first so that, on the frame blinking stops, currentColor already holds the
        // band to fade back to.
        UpdateColor(normalizedTemp);
        UpdateBlinking(normalizedTemp);
    }

    void UpdateColor(float t)
    {
        Color targetColor;

        if (t < coldToWarmThreshold - offset)
        {
            targetColor = coldColor;
        }
        else if (t < coldToWarmThreshold)
        {
            // The factor rises from 0 at the zone start to 1 at the threshold. For example, t =
            // 0.25 gives (0.25 − 0.3 + 0.1) / 0.1 = 0.5, which is halfway from cold to warm.
            float blendFactor = (t - coldToWarmThreshold + offset) / offset;
            targetColor = Color.Lerp(coldColor, warmColor, blendFactor);
        }
        else if (t < warmToHotThreshold - offset)
        {
            targetColor = warmColor;
        }
        else if (t < warmToHotThreshold)
        {
            float blendFactor = (t - warmToHotThreshold + offset) / offset;
            targetColor = Color.Lerp(warmColor, hotColor, blendFactor);
        }
        else if (t < criticalThreshold - offset)
        {
            targetColor = hotColor;
        }
        else if (t < criticalThreshold)
        {
            float blendFactor = (t - criticalThreshold + offset) / offset;
            targetColor = Color.Lerp(hotColor, criticalColor, blendFactor);
        }
        else
        {
            targetColor = criticalColor;
        }

        // While blinking, BlinkRoutine alone tweens the colour, so the blink fade is not overridden.
        if (!isBlinking) fillImageSprite.DOColor(targetColor, 0.2f);
        currentColor = targetColor;
    }

    void UpdateBlinking(float t)
    {
        if (t >= criticalThreshold)
        {
           
            if (!isBlinking)
            {
                if (blinkCoroutine != null)
                    StopCoroutine(blinkCoroutine);

                float newBlinkRate = t >= 0.9f ? fastBlinkRate : slowBlinkRate;
                blinkCoroutine = StartCoroutine(BlinkRoutine(newBlinkRate));
                isBlinking = true;
            }
            else
            {
                // Если уже мигаем, но нужно сменить скорость мигания
                float newBlinkRate = t >= 0.9f ? fastBlinkRate : slowBlinkRate;
                // The loop is restarted only when t has crossed 0.9 relative to the running rate,
                // so it is not reset every frame.
                if ((t >= 0.9f && currentblinkRate != fastBlinkRate) ||
                    (t < 0.9f && currentblinkRate != slowBlinkRate))
                {
                    StopCoroutine(blinkCoroutine);
                    blinkCoroutine = StartCoroutine(BlinkRoutine(newBlinkRate));
                }
            }
        }
        else if (isBlinking)
        {
            // Остановка мигания если температура упала
            if (blinkCoroutine != null)
                StopCoroutine(blinkCoroutine);

            isBlinking = false;
            currentblinkRate = 0f;
            fillImageSprite.DOColor(currentColor, 0.2f);
            // Alpha goes back to full because the blink may have stopped mid-fade.
            fillImageSprite.DOFade(1f, 0.2f);
        }
    }
    IEnumerator BlinkRoutine(float blinkRate)
    {
        // This assignment runs inside StartCoroutine, before the first yield, so the rate is
        // recorded immediately.
        currentblinkRate = blinkRate;
        while (true)
        {
            fillImageSprite.DOColor(criticalColor, blinkRate * 0.5f);
            fillImageSprite.DOFade(0.3f, blinkRate * 0.5f);

            // Each half-cycle fades alpha to 0.3 or back to 1. At the slow rate of 0.5, each fade
            // takes 0.25 s.
            yield return new WaitForSeconds(blinkRate * 0.5f);

            fillImageSprite.DOColor(criticalColor, blinkRate * 0.5f);
            fillImageSprite.DOFade(1f, blinkRate * 0.5f);

            yield return new WaitForSeconds(blinkRate * 0.5f);
        }
    }

    void OnDestroy()
    {
        if (blinkCoroutine != null)
            StopCoroutine(blinkCoroutine);
    }
}
