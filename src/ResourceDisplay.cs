/*
 * Shows the currency and income values from ResourceManager in two text labels and plays a
 * punch-scale and color-flash animation when either changes. Start subscribes to the manager's
 * change events and renders the current values once, and OnDestroy unsubscribes and kills every
 * tween. Currency and income each own four tweens (text and icon, scale and color). A new
 * animation starts only when that group's text tweens are no longer running.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using _Project.Scripts.Helpers;
using UnityEngine.UI;

public class ResourceDisplay : MonoBehaviour
{
    [Header("UI References")]
    [SerializeField] TextMeshProUGUI currencyText;
    [SerializeField] TextMeshProUGUI incomeText;
    [SerializeField] Image currencyIcon;
    [SerializeField] Image incomeIcon;

    [Header("Animation Settings")]
    [SerializeField] float incomeChangeScale = 0.2f;
    [SerializeField] float incomeChangeDuration = 0.3f;
    [SerializeField] Color incomeChangeColor = Color.yellow;
    [SerializeField] float currencyGainScale = 0.05f;
    [SerializeField] float currencyGainDuration = 0.2f;
    [SerializeField] Color currencyGainColor = new Color(1f, 1f, 0.5f);

    /// <summary>
    /// The text tweens act as the busy flag for each group, and the icon tweens are restarted
    /// alongside them.
    /// </summary>
    Tween currencyTextScaleTween;
    Tween currencyTextColorTween;
    Tween currencyIconScaleTween;
    Tween currencyIconColorTween;

    Tween incomeTextScaleTween;
    Tween incomeTextColorTween;
    Tween incomeIconScaleTween;
    Tween incomeIconColorTween;

    float currentIncome;

    void Start()
    {
        ResourceManager.Instance.OnResourceChanged += UpdateCurrencyDisplay;
        ResourceManager.Instance.OnIncomeChanged += UpdateIncomeDisplay;

        // Renders the current values once so the labels are correct before the first change event
        // arrives.
        UpdateCurrencyDisplay(ResourceManager.Instance.Currency);
        UpdateIncomeDisplay(ResourceManager.Instance.IncomePerSecond);
    }

    void OnDestroy()
    {
        // Removes the handlers so the manager's events no longer call into this destroyed
        // component.
        ResourceManager.Instance.OnResourceChanged -= UpdateCurrencyDisplay;
        ResourceManager.Instance.OnIncomeChanged -= UpdateIncomeDisplay;
        KillAllTweens();
    }

    private void UpdateCurrencyDisplay(float newValue)
    {
        currencyText.text = newValue.Format(true);
        AnimateCurrencyGain();
    }

    private void UpdateIncomeDisplay(float newValue)
    {
        // The formatted value is wrapped as "(+value/c)".
        incomeText.text = $"(+{newValue.Format(true)}/c)";
        AnimateIncomeChange();
        currentIncome = newValue;
    }

    private void AnimateCurrencyGain()
    {
        // IsActive is false for a tween that was never created, has completed or was killed. A
        // change that arrives while the flash runs still updates the text but gets no new
        // animation, so rapid gains do not stack punches.
        if (currencyTextScaleTween.IsActive() || currencyTextColorTween.IsActive())
            return;

        currencyTextScaleTween?.Kill();
        currencyTextColorTween?.Kill();
        currencyIconScaleTween?.Kill();
        currencyIconColorTween?.Kill();

        if (currencyText != null)
        {
            currencyTextScaleTween = currencyText.transform
                .DOPunchScale(Vector3.one * currencyGainScale, currencyGainDuration, 2, 0.5f);
            // Half the duration looped twice as a yoyo fades to the gain color and back. With the
            // defaults this is 0.1s each way, so it ends with the punch at 0.2s.
            currencyTextColorTween = currencyText.DOColor(currencyGainColor, currencyGainDuration * 0.5f)
                .SetLoops(2, LoopType.Yoyo);
        }

        if (currencyIcon != null)
        {
            currencyIconScaleTween = currencyIcon.transform
                .DOPunchScale(Vector3.one * currencyGainScale, currencyGainDuration, 2, 0.5f);
            currencyIconColorTween = currencyIcon.DOColor(currencyGainColor, currencyGainDuration * 0.5f)
                .SetLoops(2, LoopType.Yoyo);
        }
    }

    private void AnimateIncomeChange()
    {
        if (incomeTextScaleTween.IsActive() || incomeTextColorTween.IsActive())
            return;

        incomeTextScaleTween?.Kill();
        incomeTextColorTween?.Kill();
        incomeIconScaleTween?.Kill();
        incomeIconColorTween?.Kill();

        if (incomeText != null)
        {
            incomeTextScaleTween = incomeText.transform
                .DOPunchScale(Vector3.one * incomeChangeScale, incomeChangeDuration, 5, 0.5f);
            incomeTextColorTween = incomeText.DOColor(incomeChangeColor, incomeChangeDuration * 0.5f)
                .SetLoops(2, LoopType.Yoyo);
        }

        if (incomeIcon != null)
        {
            incomeIconScaleTween = incomeIcon.transform
                .DOPunchScale(Vector3.one * incomeChangeScale, incomeChangeDuration, 5, 0.5f);
            incomeIconColorTween = incomeIcon.DOColor(incomeChangeColor, incomeChangeDuration * 0.5f)
                .SetLoops(2, LoopType.Yoyo);
        }
    }

    /// <summary>
    /// Runs from OnDestroy so that no tween keeps animating the text or icons after this component
    /// is destroyed.
    /// </summary>
    private void KillAllTweens()
    {
        currencyTextScaleTween?.Kill();
        currencyTextColorTween?.Kill();
        currencyIconScaleTween?.Kill();
        currencyIconColorTween?.Kill();

        incomeTextScaleTween?.Kill();
        incomeTextColorTween?.Kill();
        incomeIconScaleTween?.Kill();
        incomeIconColorTween?.Kill();
    }
}
