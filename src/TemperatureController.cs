/*
 * Tracks a 0–1 temperature for an object that heats while the pointer is over it, heats slowly on
 * its own while heating is switched on, and cools otherwise, and drives steam, sound and an
 * overheat countdown from it. Start launches three endless coroutines: TemperatureStateChecker
 * picks every 0.1 s which of the active, passive or cooling coroutines runs, MouseMoveTracker
 * turns pointer speed into a move intensity that speeds up active heating, and OverheatMonitor
 * times a warning once criticalTemperature is reached. All changes go through the
 * CurrentTemperature setter, which notifies listeners and the bubble spawner. The warning's
 * on-screen countdown is shorter than the real delay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class TemperatureController : MonoBehaviour
{
    [Header("Текущая температура")]
    [SerializeField][Range(0, 1)] private float currentTemperature = 0f;
    /// <summary>
    /// Every change, including the += and -= in the heating and cooling loops and the public
    /// SetTemperature and AddTemperature, passes through this setter; it notifies on each
    /// assignment even when clamping leaves the value unchanged, e.g. adding 0.3 to 0.9 stores 1
    /// and still fires.
    /// </summary>
    public float CurrentTemperature
    {
        get
        {
            return currentTemperature;
        }
        private set
        {
            // Ограничиваем температуру от 0 до 1
            currentTemperature = Mathf.Clamp(value, 0f, 1f);
            OnTemperatureChanged?.Invoke(currentTemperature);
            // Copies the value into the spawner's temperature field, the same field
            // TemperatureLight reads in its Update.
            if (bubbleSpawner != null)
            {
                bubbleSpawner.temperature = currentTemperature;
            }
        }
    }


    [Header("Настройки нагрева/охлаждения")]
    [SerializeField] private float activeHeatRate = 0.05f;
    /// <summary>
    /// Rates are per second, as every loop multiplies them by Time.deltaTime: with these defaults
    /// passive heating adds 0.06 a minute and cooling takes 100 s to go from 1 to 0.
    /// </summary>
    [SerializeField] private float passiveHeatRate = 0.001f;
    [SerializeField] private float coolingRate = 0.01f;
    /// <summary>
    /// Cooling stops once the temperature is no longer above this value; the setter's clamp still
    /// applies on top.
    /// </summary>
    [SerializeField] private float minTemperature = 0f;
    [SerializeField] private float maxTemperature = 1f;

    [Header("Нагрев от движения мыши")]
    [SerializeField] private float mouseMoveHeatMultiplier = 2f;
    /// <summary>
    /// Caps the boosted active rate; with activeHeatRate 0.05 and mouseMoveHeatMultiplier 2, full
    /// intensity gives 0.05 × 3 = 0.15, far below this cap.
    /// </summary>
    [SerializeField] private float maxHeatRate = 15f;
    /// <summary>
    /// Serves both as the stillness wait before intensity starts to fall and as the length of the
    /// fade, so with 0.5 the intensity is gone about 1 s after the last qualifying move.
    /// </summary>
    [SerializeField] private float moveDecayTime = 0.5f;
    /// <summary>
    /// Measured in screen pixels a frame; smaller moves neither add intensity nor restart the
    /// decay.
    /// </summary>
    [SerializeField] private float minMoveDistance = 2f;

    [Header("Задержки")]
    [SerializeField] private float passiveHeatDelay = 2f;
    /// <summary>
    /// Both delays are waited once at the start of the passive or cooling coroutine, before it
    /// changes the temperature.
    /// </summary>
    [SerializeField] private float coolingDelay = 1f;

    [Header("Режимы нагрева")]
    [SerializeField] private bool enablePassiveHeating = true;

    [Header("Визуальная обратная связь")]
    [SerializeField] private ParticleSystem steamParticles;
    [SerializeField] private AudioSource heatingSound;
    [SerializeField] private AudioSource coolingSound;
    [SerializeField] private ParticleSystem moveSparkParticles;

    [Header("Визуальная обратная связь перегрева")]
    [SerializeField] private GameObject overheatWarningPanel;
    [SerializeField] private TMP_Text overheatCountdownText;
    [SerializeField] private Image overheatIcon;

    [Header("Система перегрева (искажение времени)")]
    [SerializeField] private float criticalTemperature = 0.85f;
    /// <summary>
    /// Real seconds spent at or above criticalTemperature before TriggerOverheat runs; leaving that
    /// range resets the count.
    /// </summary>
    [SerializeField] private float realOverheatDelay = 5f;
    /// <summary>
    /// Length of the countdown shown to the player; since it is shorter than realOverheatDelay, the
    /// shown seconds pass faster than real ones.
    /// </summary>
    [SerializeField] private float displayedOverheatDelay = 3f;
    [SerializeField] private bool enableTimeDistortion = true;
    [SerializeField] private bool showTenthsOfSecond = true;
    [SerializeField] private float blinkSpeed = 0.3f;

    [Header("Связи")]
    [SerializeField] private JarBubbleSpawner bubbleSpawner;

    // Состояние
    private bool isMouseOver = false;
    /// <summary>
    /// Set by SetHeatingActive and ToggleHeating and cleared by ExecuteOverheatLogic; when true
    /// without the pointer, the checker picks passive heating instead of cooling.
    /// </summary>
    private bool isHeatingActive = false;
    /// <summary>
    /// A null handle means that coroutine is not running; TemperatureStateChecker starts a mode
    /// only when its handle is null.
    /// </summary>
    private Coroutine heatingCoroutine;
    private Coroutine coolingCoroutine;
    private Coroutine passiveHeatCoroutine;

    // Движение мыши
    private Vector2 lastMousePosition;
    /// <summary>
    /// Kept in 0..1; raised by fast pointer moves and faded by MoveIntensityDecay.
    /// </summary>
    private float currentMoveIntensity = 0f;
    private float moveIntensityVelocity = 0f;
    private Coroutine moveDecayCoroutine;
    private float currentHeatRate = 0f;

    // Перегрев
    private bool isInOverheatWarning = false;
    private bool isOverheatTriggered = false;
    /// <summary>
    /// Real seconds since the warning began; displayedTimer is derived from it each frame in
    /// OverheatMonitor.
    /// </summary>
    private float realTimer = 0f;
    private float displayedTimer = 0f;
    private Coroutine blinkCoroutine;
    private Coroutine tickCoroutine;

    // События
    public System.Action<float> OnTemperatureChanged;



    // Свойства
    public bool IsInOverheatWarning => isInOverheatWarning;
    public bool IsOverheatTriggered => isOverheatTriggered;
    public bool IsHeatingActive => isHeatingActive;
    public bool IsMouseOver => isMouseOver;
    public float CurrentHeatRate => currentHeatRate;
    public float CurrentMoveIntensity => currentMoveIntensity;

    /// <summary>
    /// When false, the checker skips both heating branches and falls through to cooling, even with
    /// the pointer over the object.
    /// </summary>
    public bool IsWork = true;

    void Start()
    {
        if (bubbleSpawner == null)
        {
            // GetComponent only looks on this GameObject; if none is found the setter simply skips
            // the copy.
            bubbleSpawner = GetComponent<JarBubbleSpawner>();
        }

        // Goes through the setter so listeners and the spawner start from 0.
        CurrentTemperature = 0f;

        if (overheatWarningPanel != null)
        {
            overheatWarningPanel.SetActive(false);
        }

        // The three loops run for the object's lifetime and share state only through fields.
        StartCoroutine(TemperatureStateChecker());
        StartCoroutine(MouseMoveTracker());
        StartCoroutine(OverheatMonitor());
    }

    /// <summary>
    /// Once isOverheatTriggered is set the body is skipped, so after an overheat nothing happens
    /// here until ResetOverheat clears the flag.
    /// </summary>
    IEnumerator OverheatMonitor()
    {
        while (true)
        {
            if (!isOverheatTriggered)
            {
                // Проверяем достигли ли мы критической температуры
                if (CurrentTemperature >= criticalTemperature)
                {
                    // The first frame at or above the threshold only resets the timers. Counting
                    // starts on the next tick, one frame later.
                    if (!isInOverheatWarning)
                    {
                        StartOverheatWarning();
                    }
                    else
                    {
                        // Обновляем реальный таймер
                        realTimer += Time.deltaTime;

                        // Рассчитываем прогресс
                        float realProgress = realTimer / realOverheatDelay;

                        // Вычисляем отображаемое время с искажением
                        if (enableTimeDistortion)
                        {
                            // Exponent 0.8 makes the shown clock run ahead early while both finish
                            // together: 2.5 s of 5 gives progress 0.5, 0.5^0.8 ≈ 0.574, displayed
                            // 1.72 of 3 s, remaining 1.28.
                            float distortion = Mathf.Pow(realProgress, 0.8f);
                            displayedTimer = distortion * displayedOverheatDelay;
                        }
                        else
                        {
                            displayedTimer = realProgress * displayedOverheatDelay;
                        }

                        // Вычисляем оставшееся отображаемое время
                        float displayedRemaining = Mathf.Max(0, displayedOverheatDelay - displayedTimer);

                        // Обновляем отображение
                        UpdateOverheatDisplay(displayedRemaining, realProgress);

                        // Проверяем достигли ли реального времени
                        if (realTimer >= realOverheatDelay && !isOverheatTriggered)
                        {
                            // On this last frame realProgress can exceed 1, which pushes
                            // displayedTimer past displayedOverheatDelay; the Max above holds the
                            // remaining time at 0, and the display was already updated, so the
                            // countdown reads zero before the trigger.
                            TriggerOverheat();
                        }
                    }
                }
                else
                {
                    // Если температура упала ниже критической, сбрасываем предупреждение
                    if (isInOverheatWarning)
                    {
                        // Dropping below the threshold at any point before the trigger discards
                        // all accumulated time.
                        CancelOverheatWarning();
                    }
                }
            }

            // One tick a frame, so the Time.deltaTime added to realTimer is all the time since the
            // last tick.
            yield return null;
        }
    }

    /// <summary>
    /// Called from OverheatMonitor on the first frame at or above criticalTemperature; it zeroes
    /// both timers and fades the panel and icon in.
    /// </summary>
    void StartOverheatWarning()
    {
        isInOverheatWarning = true;
        realTimer = 0f;
        displayedTimer = 0f;

        Debug.Log($"Началось предупреждение о перегреве! (Реально: {realOverheatDelay} сек, Отображается: {displayedOverheatDelay} сек)");

        // Показываем панель с анимацией
        if (overheatWarningPanel != null)
        {
            overheatWarningPanel.SetActive(true);

            // Анимация появления панели
            CanvasGroup panelGroup = overheatWarningPanel.GetComponent<CanvasGroup>();
            if (panelGroup == null)
            {
                // Added on demand so the fade works on any panel; it stays, so TriggerOverheat and
                // CancelOverheatWarning later find it and fade the panel out.
                panelGroup = overheatWarningPanel.AddComponent<CanvasGroup>();
            }
            panelGroup.alpha = 0f;
            panelGroup.DOFade(1f, 0.3f).SetEase(Ease.OutQuad);

            // Анимация иконки
            if (overheatIcon != null)
            {
                overheatIcon.transform.localScale = Vector3.zero;
                overheatIcon.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
            }
        }

        // Запускаем мигание иконки
        if (overheatIcon != null)
        {
            // Stopping an earlier loop keeps two blink loops from tweening the same icon.
            if (blinkCoroutine != null) StopCoroutine(blinkCoroutine);
            blinkCoroutine = StartCoroutine(BlinkOverheatIcon());
        }
    }

    /// <summary>
    /// Called every warning frame with the remaining shown time and the real progress; the icon
    /// fill reads the displayedTimer field that OverheatMonitor set just before the call, so the
    /// fill tracks the shown countdown rather than real time.
    /// </summary>
    void UpdateOverheatDisplay(float remainingDisplayTime, float realProgress)
    {
        // Обновляем текст таймера
        if (overheatCountdownText != null)
        {
            string timeText;

            if (showTenthsOfSecond)
            {
                // Показываем с точностью до 0.1 секунды
                if (remainingDisplayTime <= 0)
                {
                    timeText = "ПЕРЕГРЕВ 0.0 СЕК";
                }
                else
                {
                    // Rounds down to a tenth, so 1.28 s shows as 1.2 and the text never shows more
                    // than what is left.
                    float floorValue = Mathf.Floor(remainingDisplayTime * 10) / 10;
                    timeText = $"ПЕРЕГРЕВ {floorValue:F1} СЕК";
                }
            }
            else
            {
                // Показываем целые секунды
                int seconds = Mathf.Max(0, Mathf.CeilToInt(remainingDisplayTime));
                // Whole seconds round up instead: 1.28 s shows as 2, and 0 appears only when
                // nothing is left.
                timeText = $"ПЕРЕГРЕВ {seconds} СЕК";
            }

            overheatCountdownText.text = timeText;

            // Цвет текста меняется с нарастанием опасности
            if (realProgress >= 0.9f)
            {
                // Colour bands use real progress, not the shown one: with a 5 s real delay the
                // text turns orange at 3.5 s and red at 4.5 s.
                overheatCountdownText.color = Color.red;
            }
            else if (realProgress >= 0.7f)
            {
                overheatCountdownText.color = new Color(1f, 0.5f, 0f); // Оранжевый
            }
            else
            {
                overheatCountdownText.color = Color.yellow;
            }
        }

        // Обновляем fillAmount иконки
        if (overheatIcon != null && overheatIcon.fillMethod == Image.FillMethod.Radial360)
        {
            // FillAmount зависит от отображаемого прогресса
            overheatIcon.fillAmount = displayedTimer / displayedOverheatDelay;
        }
    }

    /// <summary>
    /// Runs one fade-down and fade-up cycle per loop and re-reads progress each time, so blinking
    /// quickens as realTimer grows; the loop ends when the warning is cancelled or triggered, and
    /// both of those also stop the coroutine.
    /// </summary>
    IEnumerator BlinkOverheatIcon()
    {
        if (overheatIcon == null) yield break;

        Color originalColor = overheatIcon.color;

        while (isInOverheatWarning && !isOverheatTriggered)
        {
            // Интенсивность мигания зависит от реального прогресса
            float progress = realTimer / realOverheatDelay;
            // One cycle lasts currentBlinkSpeed: with blinkSpeed 0.3 that is 0.3 s at progress 0,
            // about 0.21 s at 0.5 and 0.045 s at 1, while the dim alpha falls from 0.3 to 0.1.
            float currentBlinkSpeed = Mathf.Lerp(blinkSpeed, blinkSpeed * 0.15f, Mathf.Pow(progress, 1.5f));
            float currentAlpha = Mathf.Lerp(0.3f, 0.1f, progress);
            float maxAlpha = 1f;

            // Мигание с разной скоростью
            overheatIcon.DOFade(currentAlpha, currentBlinkSpeed / 2f).SetEase(Ease.InOutQuad);
            yield return new WaitForSeconds(currentBlinkSpeed / 2f);

            overheatIcon.DOFade(maxAlpha, currentBlinkSpeed / 2f).SetEase(Ease.InOutQuad);
            yield return new WaitForSeconds(currentBlinkSpeed / 2f);

            // Добавляем вибрацию иконки при приближении к перегреву
            if (progress >= 0.8f)
            {
                // Punch size grows over the last fifth of the delay: progress 0.8 gives 0.1, 0.9
                // gives 0.2, 1 gives 0.3.
                float shakeIntensity = Mathf.Lerp(0.1f, 0.3f, (progress - 0.8f) / 0.2f);
                overheatIcon.transform.DOPunchScale(Vector3.one * shakeIntensity, 0.1f, 5, 0.5f);
            }

            // Ускоренное мигание перед самым перегревом
            if (progress >= 0.95f)
            {
                // Past progress 0.95 each cycle gets an extra pause of half a cycle before the
                // next one.
                yield return new WaitForSeconds(currentBlinkSpeed * 0.5f);
            }
        }
    }

    void TriggerOverheat()
    {
        // The guard makes repeated calls do nothing.
        if (isOverheatTriggered) return;

        isOverheatTriggered = true;
        // Clearing the warning flag also ends the blink loop's condition.
        isInOverheatWarning = false;

        // Ваша кастомная логика перегрева
        Debug.Log("!!! ПЕРЕГРЕВ ДОСТИГНУТ !!! Выполняется логика отключения...");

        // Останавливаем анимации предупреждения
        if (overheatWarningPanel != null)
        {
            CanvasGroup panelGroup = overheatWarningPanel.GetComponent<CanvasGroup>();
            if (panelGroup != null)
            {
                // Fades only when the panel has a CanvasGroup, which StartOverheatWarning adds
                // before any trigger can happen.
                panelGroup.DOFade(0f, 0.5f).OnComplete(() => {
                    overheatWarningPanel.SetActive(false);
                });
            }
        }

        if (blinkCoroutine != null) StopCoroutine(blinkCoroutine);

        // Ваша пользовательская логика перегрева
        ExecuteOverheatLogic();
    }

    void ExecuteOverheatLogic()
    {
        Debug.Log("Выполняется пользовательская логика перегрева");

        // Ends passive heating; once the pointer is away the checker then chooses cooling.
        isHeatingActive = false;

        // Базовый эффект:
        if (steamParticles != null)
        {
            var emission = steamParticles.emission;
            // This burst lasts only until the next UpdateVisualEffects call from a heating or
            // cooling loop sets the rate from the temperature again.
            emission.rateOverTime = 100;
            steamParticles.Play();
        }
    }

    void CancelOverheatWarning()
    {
        // Returns early when no warning is shown, so extra calls do nothing.
        if (!isInOverheatWarning) return;

        isInOverheatWarning = false;
        realTimer = 0f;
        displayedTimer = 0f;

        Debug.Log("Предупреждение о перегреве отменено (температура упала)");

        // Скрываем панель с анимацией
        if (overheatWarningPanel != null)
        {
            CanvasGroup panelGroup = overheatWarningPanel.GetComponent<CanvasGroup>();
            if (panelGroup != null)
            {
                panelGroup.DOFade(0f, 0.3f).OnComplete(() => {
                    overheatWarningPanel.SetActive(false);
                });
            }
            else
            {
                // Without a CanvasGroup the panel is hidden at once.
                overheatWarningPanel.SetActive(false);
            }
        }

        if (blinkCoroutine != null) StopCoroutine(blinkCoroutine);
        if (tickCoroutine != null) StopCoroutine(tickCoroutine);
    }

    // Метод для сброса перегрева (можно вызвать из вашей кастомной логики)
    public void ResetOverheat()
    {
        // Hides the panel without a fade and does not restore isHeatingActive; if the temperature
        // is still at or above criticalTemperature, OverheatMonitor starts a fresh warning from
        // zero on its next frame.
        isOverheatTriggered = false;
        isInOverheatWarning = false;
        realTimer = 0f;
        displayedTimer = 0f;

        if (overheatWarningPanel != null)
        {
            overheatWarningPanel.SetActive(false);
        }

        if (blinkCoroutine != null) StopCoroutine(blinkCoroutine);
        if (tickCoroutine != null) StopCoroutine(tickCoroutine);
    }

    /// <summary>
    /// Samples the pointer once a frame while it is over the object and turns fast moves into
    /// currentMoveIntensity, which ActiveHeating reads.
    /// </summary>
    IEnumerator MouseMoveTracker()
    {
        while (true)
        {
            if (isMouseOver)
            {
                Vector2 currentMousePos = Input.mousePosition;

                // Vector2.zero means no previous sample; OnMouseEnter seeds the position so the
                // first frame measures real movement.
                if (lastMousePosition != Vector2.zero)
                {
                    float moveDistance = Vector2.Distance(currentMousePos, lastMousePosition);

                    if (moveDistance > minMoveDistance)
                    {
                        // Pixels a frame become thousands of pixels a second: 20 px in 0.016 s
                        // gives 1.25, clamped to 1, adding 0.3 intensity; sparks need more than
                        // 2000 px/s.
                        float moveSpeed = (moveDistance / Time.deltaTime) / 1000f;

                        // Увеличиваем интенсивность движения
                        float moveIntensity = Mathf.Clamp01(moveSpeed) * 0.3f;
                        // Capped at 1, so four such fast frames saturate it.
                        currentMoveIntensity = Mathf.Min(1f, currentMoveIntensity + moveIntensity);

                        if (moveSpeed > 2f && moveSparkParticles != null)
                        {
                            moveSparkParticles.Emit(1);
                        }

                        // Restarting the decay on every qualifying move means intensity only
                        // starts falling after moveDecayTime without one.
                        if (moveDecayCoroutine != null) StopCoroutine(moveDecayCoroutine);
                        moveDecayCoroutine = StartCoroutine(MoveIntensityDecay());
                    }
                }

                lastMousePosition = currentMousePos;
            }
            else
            {
                // Leaving clears the sample and the intensity so a later entry starts fresh.
                lastMousePosition = Vector2.zero;
                currentMoveIntensity = 0f;
            }

            yield return null;
        }
    }

    IEnumerator MoveIntensityDecay()
    {
        yield return new WaitForSeconds(moveDecayTime);

        // Read after the wait, so the fade starts from whatever the intensity is then and falls
        // linearly to 0 over moveDecayTime.
        float startIntensity = currentMoveIntensity;
        float elapsed = 0f;

        while (elapsed < moveDecayTime)
        {
            elapsed += Time.deltaTime;
            currentMoveIntensity = Mathf.Lerp(startIntensity, 0f, elapsed / moveDecayTime);
            yield return null;
        }

        currentMoveIntensity = 0f;
        moveDecayCoroutine = null;
    }

    /// <summary>
    /// Adds heat each frame while the pointer stays over the object; started by
    /// TemperatureStateChecker and ends on its own when the pointer leaves.
    /// </summary>
    IEnumerator ActiveHeating()
    {
        if (heatingSound != null) heatingSound.Play();
        if (steamParticles != null) steamParticles.Play();

        Debug.Log("Активный нагрев: мышь на объекте");

        while (isMouseOver)
        {
            // Example with defaults: intensity 0.5 gives boost 2 and a rate of 0.1 a second; above
            // 0.6 the effective rate is 0.04 and above 0.85 only 0.015, so heating slows near the
            // critical range.
            float moveHeatBoost = 1f + (currentMoveIntensity * mouseMoveHeatMultiplier);
            currentHeatRate = Mathf.Min(activeHeatRate * moveHeatBoost, maxHeatRate);

            float heatMultiplier = 1f;

            if (CurrentTemperature > 0.85)
            {
                heatMultiplier = 0.15f;
            }
            else if (CurrentTemperature > 0.6)
            {
                heatMultiplier = 0.4f;
            }

            CurrentTemperature += currentHeatRate * Time.deltaTime * heatMultiplier;
            UpdateVisualEffects(CurrentTemperature);

            yield return null;
        }

        Debug.Log("Активный нагрев завершён");
        if (heatingSound != null) heatingSound.Stop();
        if (steamParticles != null) steamParticles.Stop();
        currentHeatRate = 0f;
        // Cleared so the checker can start heating again if the pointer comes back before its
        // next tick.
        heatingCoroutine = null;
    }

    /// <summary>
    /// Every 0.1 s picks one mode in priority order: active heating with the pointer over, passive
    /// heating while isHeatingActive, otherwise cooling. Each branch first stops the other
    /// coroutines so only one mode runs, and does nothing while its own handle is set; a mode
    /// change can therefore lag up to 0.1 s.
    /// </summary>
    IEnumerator TemperatureStateChecker()
    {
        while (true)
        {
            if (IsWork && isMouseOver)
            {
                if (heatingCoroutine == null)
                {
                    StopAllHeatingCoroutines();
                    heatingCoroutine = StartCoroutine(ActiveHeating());
                }
            }
            else if (IsWork && isHeatingActive)
            {
                if (passiveHeatCoroutine == null)
                {
                    StopAllHeatingCoroutines();
                    passiveHeatCoroutine = StartCoroutine(PassiveHeatingWithDelay());
                }
            }
            else if (coolingCoroutine == null)
            {
                StopAllHeatingCoroutines();
                coolingCoroutine = StartCoroutine(CoolingWithDelay());
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Re-checks the conditions after the delay because they may have changed while waiting. It
    /// never clears its handle, so with passive heating disabled the checker starts nothing else
    /// and the temperature holds until the pointer enters or heating is switched off.
    /// </summary>
    IEnumerator PassiveHeatingWithDelay()
    {
        yield return new WaitForSeconds(passiveHeatDelay);

        if (!isMouseOver && isHeatingActive && enablePassiveHeating)
        {
            while (isHeatingActive && !isMouseOver)
            {
                CurrentTemperature += passiveHeatRate * Time.deltaTime;
                UpdateVisualEffects(CurrentTemperature);
                yield return null;
            }
        }
    }

    IEnumerator CoolingWithDelay()
    {
        yield return new WaitForSeconds(coolingDelay);

        if (!isMouseOver && !isHeatingActive)
        {
            if (coolingSound != null) coolingSound.Play();

            // Stops at minTemperature, or as soon as the pointer enters or heating is switched on.
            while (!isMouseOver && !isHeatingActive && CurrentTemperature > minTemperature)
            {
                CurrentTemperature -= coolingRate * Time.deltaTime;
                UpdateVisualEffects(CurrentTemperature);
                yield return null;
            }

            if (coolingSound != null) coolingSound.Stop();
        }

        // Cleared so the checker starts cooling again once the temperature is raised while idle.
        coolingCoroutine = null;
    }

    void UpdateVisualEffects(float normalizedTemp)
    {
        if (steamParticles != null)
        {
            var emission = steamParticles.emission;
            // Example: temperature 0.5 gives 25 particles a second and, while the heating sound
            // plays, pitch 1.15.
            float emissionRate = Mathf.Lerp(0, 50, normalizedTemp);
            emission.rateOverTime = emissionRate;
        }

        if (heatingSound != null && heatingSound.isPlaying)
        {
            heatingSound.pitch = Mathf.Lerp(0.8f, 1.5f, normalizedTemp);
        }
    }

    /// <summary>
    /// Only changes the flag; the checker reacts on its next tick.
    /// </summary>
    public void SetHeatingActive(bool active)
    {
        isHeatingActive = active;
    }

    public void ToggleHeating()
    {
        isHeatingActive = !isHeatingActive;
    }

    /// <summary>
    /// Both go through the setter, so values are clamped and listeners notified.
    /// </summary>
    public void SetTemperature(float temperature)
    {
        CurrentTemperature = temperature;
    }

    public void AddTemperature(float delta)
    {
        CurrentTemperature += delta;
    }

    /// <summary>
    /// Unity calls OnMouseEnter and OnMouseExit when the pointer crosses this object's collider;
    /// they are public, so other code can call them as well.
    /// </summary>
    public void OnMouseEnter()
    {
        isMouseOver = true;
        lastMousePosition = Input.mousePosition;
    }

    public void OnMouseExit()
    {
        isMouseOver = false;
        currentMoveIntensity = 0f;
    }

    /// <summary>
    /// Nulls every handle after stopping so the checker can start any mode again.
    /// </summary>
    void StopAllHeatingCoroutines()
    {
        if (heatingCoroutine != null)
        {
            StopCoroutine(heatingCoroutine);
        }

        if (coolingCoroutine != null)
        {
            StopCoroutine(coolingCoroutine);
        }

        if (passiveHeatCoroutine != null)
        {
            StopCoroutine(passiveHeatCoroutine);
        }

        heatingCoroutine = null;
        coolingCoroutine = null;
        passiveHeatCoroutine = null;
    }

    /// <summary>
    /// Stops the mode coroutines; the loops started in Start end with the object.
    /// </summary>
    void OnDestroy()
    {
        StopAllHeatingCoroutines();
    }
}
