using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Animates an eye by moving its transform, with DOTween, between the open and closed local
/// positions of the selected EyeState. Awake picks the starting targets and a random start delay,
/// and Start launches one looping coroutine. Each pass of that loop reads currentMode, then either
/// holds the eye or runs a single or double blink followed by a random pause. SetMode,
/// SetStateIndex and ForceBlink change the mode, the targets or the routine from outside, and the
/// isBlinking flag stops one blink sequence from starting over another.
/// </summary>
public class EyeBlinkController : MonoBehaviour
{
    [Header("Blink Settings")]
    [SerializeField] private float minInterval = 2f;
    [SerializeField] private float maxInterval = 5f;
    [SerializeField] private float blinkDuration = 0.15f;
    
    [Header("Blink Modes")]
    [SerializeField] private BlinkMode currentMode = BlinkMode.Normal;
    
    [Header("Eye States")]
    [SerializeField] private EyeState[] eyeStates;
    [SerializeField] private int currentStateIndex = 0;
    private Transform objectTransform;
    private Vector3 targetOpenLocalPosition;
    private Vector3 targetClosedLocalPosition;
    private bool isBlinking = false;
    private Coroutine blinkCoroutine;
    /// <summary>
    /// Delay before the first blink, drawn once from 0 to maxInterval so separate instances start
    /// out of step; ForceBlink sets it to 0 permanently.
    /// </summary>
    private float randomOffset;

    public enum BlinkMode
    {
        AlwaysOpen,          // Глаз всегда открыт
        AlwaysClosed,        // Глаз всегда закрыт
        Normal,              // Нормальное моргание (открылся-закрылся)
        DoubleBlink          // Двойное моргание (смотрит-моргнул-смотрит-моргнул)
    }

    void Awake()
    {
        objectTransform = transform;
        randomOffset = Random.Range(0f, maxInterval);

        // Without a valid state the targets stay at Vector3.zero, so blinks then move the eye
        // toward the local origin.
        if (eyeStates != null && eyeStates.Length > 0 && currentStateIndex < eyeStates.Length)
        {
            targetOpenLocalPosition = eyeStates[currentStateIndex].openLocalPosition;
            targetClosedLocalPosition = eyeStates[currentStateIndex].closedLocalPosition;
            objectTransform.localPosition = targetOpenLocalPosition;
        }
    }

    void Start()
    {
        StartBlinking();
    }

    private void StartBlinking()
    {
        if (blinkCoroutine != null)
            StopCoroutine(blinkCoroutine);
        
        blinkCoroutine = StartCoroutine(BlinkRoutine());
    }

    private IEnumerator BlinkRoutine()
    {
        // ForceBlink clears the offset, so a forced restart blinks at once.
        yield return new WaitForSeconds(randomOffset);
        
        while (true)
        {
            // The mode is re-read on each pass, so SetMode takes effect once the current wait or
            // blink ends.
            switch (currentMode)
            {
                case BlinkMode.AlwaysOpen:
                    // Open mode only polls every 0.1 s, because SetMode has already placed the eye
                    // open.
                    yield return new WaitForSeconds(0.1f);
                    break;

                case BlinkMode.AlwaysClosed:
                    // The closed position is reapplied every 0.1 s, which overrides anything else
                    // that moved the eye.
                    SetClosedImmediate();
                    yield return new WaitForSeconds(0.1f);
                    break;

                case BlinkMode.Normal:
                    yield return StartCoroutine(NormalBlink());
                    break;

                case BlinkMode.DoubleBlink:
                    yield return StartCoroutine(DoubleBlink());
                    break;
            }
            
            // Held modes skip the random pause because their 0.1 s wait already paces the loop;
            // with the 2–5 s defaults, a blink is followed by a pause anywhere in that range.
            if (currentMode != BlinkMode.AlwaysOpen && currentMode != BlinkMode.AlwaysClosed)
            {
                float waitTime = Random.Range(minInterval, maxInterval);
                yield return new WaitForSeconds(waitTime);
            }
        }
    }

    /// <summary>
    /// Closes, holds for half a duration, then reopens; with blinkDuration 0.15 this is 0.15 +
    /// 0.075 + 0.15 = 0.375 s. Returns at once while another blink is marked as running.
    /// </summary>
    private IEnumerator NormalBlink()
    {
        if (isBlinking) yield break;
        
        isBlinking = true;
        
        Tween closeTween = objectTransform.DOLocalMove(targetClosedLocalPosition, blinkDuration)
            .SetEase(Ease.InOutSine);
        
        yield return closeTween.WaitForCompletion();
        yield return new WaitForSeconds(blinkDuration * 0.5f);
        
        Tween openTween = objectTransform.DOLocalMove(targetOpenLocalPosition, blinkDuration)
            .SetEase(Ease.InOutSine);
        
        yield return openTween.WaitForCompletion();
        
        isBlinking = false;
    }

    /// <summary>
    /// Each move takes 70% of blinkDuration, with short holds between; with 0.15 the sequence lasts
    /// 4 × 0.105 + 0.03 + 0.045 + 0.03 = 0.525 s.
    /// </summary>
    private IEnumerator DoubleBlink()
    {
        if (isBlinking) yield break;
        isBlinking = true;
        

        Tween close1 = objectTransform.DOLocalMove(targetClosedLocalPosition, blinkDuration * 0.7f).SetEase(Ease.InOutSine);
        yield return close1.WaitForCompletion();
        yield return new WaitForSeconds(blinkDuration * 0.2f);
        

        Tween open1 = objectTransform.DOLocalMove(targetOpenLocalPosition, blinkDuration * 0.7f).SetEase(Ease.InOutSine);
        yield return open1.WaitForCompletion();
        yield return new WaitForSeconds(blinkDuration * 0.3f);
        

        Tween close2 = objectTransform.DOLocalMove(targetClosedLocalPosition, blinkDuration * 0.7f).SetEase(Ease.InOutSine);
        yield return close2.WaitForCompletion();
        yield return new WaitForSeconds(blinkDuration * 0.2f);
        

        Tween open2 = objectTransform.DOLocalMove(targetOpenLocalPosition, blinkDuration * 0.7f).SetEase(Ease.InOutSine);
        yield return open2.WaitForCompletion();
        
        isBlinking = false;
    }

    /// <summary>
    /// DOKill stops any blink tween first, so none keeps moving the eye away from the closed
    /// position. It also clears isBlinking.
    /// </summary>
    private void SetClosedImmediate()
    {
        objectTransform.DOKill();
        objectTransform.localPosition = targetClosedLocalPosition;
        isBlinking = false;
    }

    // Методы управления
    public void SetMode(BlinkMode newMode)
    {
        // Normal and DoubleBlink leave the eye where it is; the routine picks up the new mode on
        // its next pass.
        currentMode = newMode;
        
        if (currentMode == BlinkMode.AlwaysOpen)
        {
            objectTransform.DOKill();
            objectTransform.localPosition = targetOpenLocalPosition;
            isBlinking = false;
        }
        else if (currentMode == BlinkMode.AlwaysClosed)
        {
            SetClosedImmediate();
        }
    }

    public void SetStateIndex(int index)
    {
        // Out-of-range indexes are ignored, and the eye snaps to the new position without a tween.
        if (index >= 0 && index < eyeStates.Length)
        {
            currentStateIndex = index;
            targetOpenLocalPosition = eyeStates[currentStateIndex].openLocalPosition;
            targetClosedLocalPosition = eyeStates[currentStateIndex].closedLocalPosition;
            
            if (currentMode == BlinkMode.AlwaysClosed)
            {
                objectTransform.localPosition = targetClosedLocalPosition;
            }
            else
            {
                objectTransform.localPosition = targetOpenLocalPosition;
            }
        }
    }
    
    public void ForceBlink()
    {
        // Does nothing in the held modes. Restarting the routine drops whatever interval wait was
        // pending.
        if (currentMode != BlinkMode.AlwaysOpen && currentMode != BlinkMode.AlwaysClosed)
        {
            // The start offset is dropped so the restarted routine blinks at once.
            randomOffset = 0f;
            StopCoroutine(blinkCoroutine);
            blinkCoroutine = StartCoroutine(BlinkRoutine());
        }
    }

    /// <summary>
    /// One pair of open and closed local positions; SetStateIndex selects the pair the blinks move
    /// between.
    /// </summary>
    [System.Serializable]
    public class EyeState
    {
        public Vector3 openLocalPosition;
        public Vector3 closedLocalPosition;
    }

    /// <summary>
    /// Kills tweens still targeting this transform so that none keeps running after the object is
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        objectTransform.DOKill();
    }
}
