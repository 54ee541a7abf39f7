/*
 * Maps the temperature found in a JarBubbleSpawner's temperature field to the intensity of a 2D
 * URP light. Each frame Update reads that value and UpdateLight picks a target by linear
 * interpolation in the cold band below hotThreshold and the hot band up to criticalThreshold, then
 * tweens toward it over smoothTime. At or above criticalThreshold it starts a looping DOTween
 * pulse around criticalIntensity instead, and StopPulsing hands control back with a short return
 * tween once the temperature drops below critical.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering.Universal;
using TMPro;
using UnityEngine.UI;

public class TemperatureLight : MonoBehaviour
{
    [Header("Компоненты")]
    public Light2D light2D;

    [Header("Пороги")]
    [Range(0f, 1f)] public float hotThreshold = 0.6f;
    [Range(0f, 1f)] public float criticalThreshold = 0.85f;

    [Header("Настройки интенсивности")]
    [Range(0f, 5f)] public float coldIntensity;
    [Range(0f, 5f)] public float hotIntensity = 1f;
    [Range(0f, 5f)] public float criticalIntensity = 3f;

    [Header("Плавность")]
    public float smoothTime = 0.5f;

    [Header("Связи")]
    public JarBubbleSpawner spawner;

    private float targetIntensity;
    private float currentIntensity;
    private Tween intensityTween;
    private Tween returnTween;
    private Sequence pulseSequence;
    private bool isPulsing = false;

    [Header("Эффекты")]
    public bool enablePulseAtCritical = true;
    public float pulseSpeed = 2f;
    public float pulseAmount = 0.5f;

    void Start()
    {
        if (light2D == null)
        {
            light2D = GetComponent<Light2D>();
        }

        if (spawner == null)
        {
            spawner = GetComponent<JarBubbleSpawner>();
        }

        if (light2D != null)
        {
            currentIntensity = light2D.intensity;
        }
    }

    public void Update()
    {
        // Polls the spawner each frame; every call kills and recreates the smoothing tween, so it
        // keeps easing toward the latest target.
        UpdateLight(spawner.temperature);
    }



    void UpdateLight(float normalizedTemp)
    {
        if (light2D == null) return;

        // Рассчитываем целевую интенсивность
        if (normalizedTemp < hotThreshold)
        {
            // Холодный режим -> переход к горячему
            float t = normalizedTemp / hotThreshold;
            // Example with defaults coldIntensity 0 and hotIntensity 1: temperature 0.3 gives t
            // 0.5 and a target of 0.5.
            targetIntensity = Mathf.Lerp(coldIntensity, hotIntensity, t);
            StopPulsing();
        }
        else if (normalizedTemp < criticalThreshold)
        {
            // Горячий режим -> переход к критическому
            float t = (normalizedTemp - hotThreshold) / (criticalThreshold - hotThreshold);
            // Temperature 0.725 gives t 0.5 and a target of 2, halfway between 1 and 3.
            targetIntensity = Mathf.Lerp(hotIntensity, criticalIntensity, t);
            StopPulsing();
        }
        else
        {
            // Критический режим
            targetIntensity = criticalIntensity;

            // Starts once per stay in the critical band, so pulse speed and size stay fixed at the
            // temperature when it began.
            if (enablePulseAtCritical && !isPulsing)
            {
                StartPulsing(normalizedTemp);
            }
        }

        // Плавное движение к целевой интенсивности
        // While pulsing, the pulse sequence alone drives the intensity.
        intensityTween?.Kill();
        if (isPulsing) return;
        intensityTween = DOTween.To(
            () => light2D.intensity,
            x => light2D.intensity = x,
            targetIntensity,
            smoothTime
        ).SetEase(Ease.OutQuad);
    }

    void StartPulsing(float normalizedTemp)
    {
        if (pulseSequence != null)
        {
            pulseSequence.Kill();
        }

        isPulsing = true;

        // Чем выше температура, тем сильнее пульсация
        float speedMultiplier = pulseSpeed * (1f + (normalizedTemp - criticalThreshold) * 2f);
        // At temperature 0.95: speed 2.4, so each half lasts about 0.21 s; amount 0.65, so the
        // peak is 3 × 1.65 = 4.95.
        float amountMultiplier = pulseAmount * (1f + (normalizedTemp - criticalThreshold) * 3f);

        pulseSequence = DOTween.Sequence();

        // Пульсация от текущей целевой интенсивности
        pulseSequence.Append(DOTween.To(
            () => light2D.intensity,
            x => light2D.intensity = x,
            (targetIntensity * (1f + amountMultiplier)),
            0.5f / speedMultiplier
        ).SetEase(Ease.OutQuad));

        pulseSequence.Append(DOTween.To(
            () => light2D.intensity,
            x => light2D.intensity = x,
            targetIntensity,
            0.5f / speedMultiplier
        ).SetEase(Ease.InQuad));

        // -1 loops until killed by StopPulsing, a new StartPulsing or OnDestroy.
        pulseSequence.SetLoops(-1);
    }

    void StopPulsing()
    {
        if (isPulsing)
        {
            pulseSequence?.Kill();
            // The 0.2 s return tween starts from wherever the pulse left the light.
            isPulsing = false;

            // Возвращаем к целевой интенсивности
            if (light2D != null)
            {
                // Stored so that OnDestroy can kill it.
                returnTween = DOTween.To(
                     () => light2D.intensity,
                     x => light2D.intensity = x,
                     targetIntensity,
                     0.2f
                 );
            }
        }
    }

    // Метод для прямого доступа к свету из вашей системы температуры
    public void SetTemperature(float normalizedTemp)
    {
        // Same as Update but with the caller's value; the next Update replaces it with the
        // spawner's.
        UpdateLight(normalizedTemp);
    }

    void OnDestroy()
    {
        intensityTween?.Kill();
        returnTween?.Kill();
        pulseSequence?.Kill();
    }
}
