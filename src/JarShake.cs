using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shakes a jar in bursts whose strength and spacing follow the temperature of a JarBubbleSpawner,
/// taken from the inspector or from the same object. Each frame, Update maps temperature to a
/// target strength and eases the current strength toward it with SmoothDamp. When the scheduled
/// time passes, it fires a short DOTween position and rotation shake. IsWork and EmergencyShake let
/// other code stop the shaking or add a stronger one-off shake.
/// </summary>
public class JarShake : MonoBehaviour
{
    [Header("Связи")]
    public JarBubbleSpawner spawner; // ссылка на спавнер пузырей
    
    [Header("Настройки дрожания")]
    public float minShakeIntensity = 0.05f;
    public float maxShakeIntensity = 0.3f;
    public float minShakeFrequency = 0.5f; // секунд между дрожаниями при низкой температуре
    public float maxShakeFrequency = 0.1f; // секунд между дрожаниями при высокой температуре
    private bool _isWork = true;
    public bool IsWork
    {
        get => _isWork;
        // Turning it off completes the running shake, and that shake's OnComplete puts the jar
        // back at its original position.
        set
        {
            _isWork = value;
            if (!_isWork)
                shakeTween?.Kill(true);
        }
    } 
    
    [Header("Плавность")]
    public float intensitySmoothTime = 2f;
    
    private Vector3 originalPosition;
    private float currentIntensity;
    private float targetIntensity;
    private float intensityVelocity;
    
    private Tween shakeTween;
    private float nextShakeTime;
    
    void Start()
    {
        originalPosition = transform.localPosition;
        if (spawner == null)
            spawner = GetComponent<JarBubbleSpawner>();
    }
    
    void Update()
    {
        if (spawner == null) return;
        if (!IsWork) return;
        
        // Mathf.Lerp clamps its factor to 0–1, so a temperature outside that range acts as the
        // nearest end. With the defaults, temperature 0.5 gives strength 0.175 and a 0.3 s gap.
        float temp = spawner.temperature;
        
        // вычисляем интенсивность
        targetIntensity = Mathf.Lerp(minShakeIntensity, maxShakeIntensity, temp);
        
        // плавно изменяем текущую интенсивность
        currentIntensity = Mathf.SmoothDamp(currentIntensity, targetIntensity, ref intensityVelocity, intensitySmoothTime);
        
        // вычисляем частоту дрожания
        float shakeFrequency = Mathf.Lerp(minShakeFrequency, maxShakeFrequency, temp);
        
        // дрожание
        if (Time.time >= nextShakeTime && currentIntensity > 0.01f)
        {
            // currentIntensity starts at 0 and rises over roughly intensitySmoothTime, so the
            // first shakes are weak, and shakes at or below 0.01 are skipped.
            DoShake(currentIntensity);
            nextShakeTime = Time.time + shakeFrequency;
        }
    }
    
    void DoShake(float intensity)
    {
        // останавливаем предыдущее дрожание, доводя его до конца, чтобы банка вернулась на место
        shakeTween?.Kill(true);
        
        // создаем случайные смещения
        Vector3 randomOffset = new Vector3(
            Random.Range(-intensity, intensity),
            Random.Range(-intensity, intensity),
            0
        );
        
        // дрожание с возвращением в исходную позицию
        Sequence sequence = DOTween.Sequence();
        // Position and rotation shake together for 0.2 s, and the rotation strength, in degrees,
        // is ten times the position strength.
        sequence.Append(transform.DOShakePosition(0.2f, intensity, 10, 90, false, true, ShakeRandomnessMode.Full))
               .Join(transform.DOShakeRotation(0.2f, intensity * 10f, 10, 90, true, ShakeRandomnessMode.Full))
               .OnComplete(() => transform.localPosition = originalPosition);
        
        shakeTween = sequence;
    }
    
    // метод для мгновенного дрожания (например, при взрыве)
    public void EmergencyShake(float intensity)
    {
        // Compares against the smoothed strength, not the target, and runs even when IsWork is
        // false; the next scheduled shake completes it early.
        if (intensity > currentIntensity)
            DoShake(intensity);
    }
    
    void OnDestroy()
    {
        // Killed without completing, so OnComplete does not run.
        shakeTween?.Kill();
    }
}
