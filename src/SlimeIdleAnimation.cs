/*
 * Loops a squash-and-stretch on this object's scale with a DOTween sequence. Start records the
 * resting scale, picks a random speed and a random start delay, then invokes StartIdleAnimation
 * after that delay. The chosen speed is baked into each step's duration. Later speed changes go
 * through AnimationSpeed, which sets the running sequence's time scale instead of rebuilding it.
 */
using DG.Tweening;
using UnityEngine;

public class SlimeIdleAnimation : MonoBehaviour
{
    [Header("Vertical Squash and Stretch")]
    [SerializeField] private float verticalSquashAmount = 0.9f;
    [SerializeField] private float verticalStretchAmount = 1.1f;
    [SerializeField] private float verticalDuration = 1f;

    [Header("Horizontal Squash and Stretch")]
    [SerializeField] private float horizontalSquashAmount = 1.1f;
    [SerializeField] private float horizontalStretchAmount = 0.95f;

    [Header("Animation Settings")]
    [SerializeField] private Ease easeType = Ease.InOutSine;
    [SerializeField] private float delayBetweenSquashes = 0.5f;

    [Header("Randomization")]
    [SerializeField] private float randomTimeOffset = 0.5f;
    [SerializeField] private float randomSpeedVariation = 0.2f;

    private Vector3 originalScale;
    private Sequence idleSequence;

    private float currentSpeed = 1f;
    private float sequenceSpeed = 1f;

    public float AnimationSpeed
    {
        get => currentSpeed;
        set
        {
            // A zero or negative value becomes 0.1. Before the delayed start the sequence is null,
            // so only the stored speed changes, and StartIdleAnimation uses it when it runs.
            currentSpeed = Mathf.Max(0.1f, value);
            UpdateAnimationSpeed();
        }
    }

    private void Start()
    {
        originalScale = transform.localScale;

        float randomStartOffset = Random.Range(0f, randomTimeOffset);
        // With the default variation of 0.2, the speed lands between 0.8 and 1.2.
        currentSpeed = 1f + Random.Range(-randomSpeedVariation, randomSpeedVariation);

        Invoke(nameof(StartIdleAnimation), randomStartOffset);
    }

    private void StartIdleAnimation()
    {
        idleSequence?.Kill();

        idleSequence = DOTween.Sequence();
        // A fresh sequence starts at time scale 1, so recording its build speed keeps
        // UpdateAnimationSpeed's ratio correct after a restart.
        sequenceSpeed = currentSpeed;

        // The squash widens x while flattening y. With a duration of 1 and a speed of 1.2, the
        // first two steps each take 0.5 / 1.2 ≈ 0.42 s, the return takes 0.25 s and the pause ≈
        // 0.42 s.
        idleSequence.Append(
            transform.DOScale(
                new Vector3(originalScale.x * horizontalSquashAmount,
                          originalScale.y * verticalSquashAmount,
                          originalScale.z),
                (verticalDuration * 0.5f) / currentSpeed
            ).SetEase(easeType)
        );

        idleSequence.Append(
            transform.DOScale(
                new Vector3(originalScale.x * horizontalStretchAmount,
                          originalScale.y * verticalStretchAmount,
                          originalScale.z),
                (verticalDuration * 0.5f) / currentSpeed
            ).SetEase(easeType)
        );

        idleSequence.Append(
            transform.DOScale(
                originalScale,
                (verticalDuration * 0.3f) / currentSpeed
            ).SetEase(easeType)
        );

        idleSequence.AppendInterval(delayBetweenSquashes / currentSpeed);

        // -1 loops forever, and each loop begins at the resting scale because the previous loop
        // ended there.
        idleSequence.SetLoops(-1, LoopType.Restart);
    }

    private void UpdateAnimationSpeed()
    {
        if (idleSequence != null && idleSequence.IsActive())
        {
            // Step durations already hold the speed the sequence was built with, so the time scale
            // only makes up the difference.
            idleSequence.timeScale = currentSpeed / sequenceSpeed;
        }
    }

    private void OnDestroy()
    {
        idleSequence?.Kill();
    }

    private void OnDisable()
    {
        idleSequence?.Pause();
    }

    private void OnEnable()
    {
        // The first enable does nothing because the sequence only exists once the delayed start
        // fires.
        if (idleSequence != null && !idleSequence.IsPlaying())
        {
            idleSequence.Play();
        }
    }

    public void SetSpeed(float speed)
    {
        AnimationSpeed = speed;
    }

    public void PauseAnimation()
    {
        idleSequence?.Pause();
    }

    public void ResumeAnimation()
    {
        idleSequence?.Play();
    }

    public void RestartAnimation()
    {
        StartIdleAnimation();
    }
}
