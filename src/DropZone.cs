/*
 * Drives a drop target's look with DOTween. Highlight, Select and Deselect each kill the running
 * color and scale tweens, then start new ones, so only one of each runs at a time. Scale targets
 * are based on the scale captured in Start. An occupancy flag makes Highlight and Select do
 * nothing. Occupy attaches the item to objectPostion and plays a punch; Vacate clears the flag and
 * fades the color back.
 */
using UnityEngine;
using DG.Tweening;

public class DropZone : MonoBehaviour
{
    [Header("Настройки")]
    public float activationRadius = 2f;
    public Color highlightColor = Color.yellow;
    public Color selectedColor = Color.green;

    [Header("Компоненты")]
    public SpriteRenderer spriteRenderer;
    public Transform objectPostion;
    private Vector3 originalScale;
    private Color originalColor;
    private bool isOccupied;

    [HideInInspector]
    public GameObject occupyingObject;

    [Header("Настройки анимаций")]
    public float animationDuration = 0.3f;
    public Ease animationEase = Ease.OutBack;
    public float selectScaleMultiplier = 1.2f;
    public float highlightScaleMultiplier = 1.1f;

    private Tween scaleTween;
    private Tween colorTween;

    private void Start()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        // Because the base is captured once, repeated calls do not compound: with scale 1, Select
        // always goes to 1.2 and Highlight to 1.1.
        originalScale = transform.localScale;
        originalColor = spriteRenderer.color;
    }

    public void Highlight()
    {
        // An occupied zone keeps its current look.
        if (isOccupied) return;

        scaleTween?.Kill();
        colorTween?.Kill();
        
        colorTween = spriteRenderer.DOColor(highlightColor, animationDuration)
            .SetEase(animationEase);
        
        scaleTween = transform.DOScale(originalScale * highlightScaleMultiplier, animationDuration)
            .SetEase(animationEase);
    }

    public void Select()
    {
        if (isOccupied) return;

        scaleTween?.Kill();
        colorTween?.Kill();
        
        colorTween = spriteRenderer.DOColor(selectedColor, animationDuration)
            .SetEase(animationEase);
        
        scaleTween = transform.DOScale(originalScale * selectScaleMultiplier, animationDuration)
            .SetEase(animationEase);
    }

    /// <summary>
    /// Unlike Highlight and Select this ignores occupancy, so occupied zones also return to their
    /// original color and scale.
    /// </summary>
    public void Deselect()
    {
        scaleTween?.Kill();
        colorTween?.Kill();
        
        colorTween = spriteRenderer.DOColor(originalColor, animationDuration)
            .SetEase(animationEase);
        
        scaleTween = transform.DOScale(originalScale, animationDuration)
            .SetEase(animationEase);
    }

    public void Occupy(GameObject go)
    {
        isOccupied = true;
        occupyingObject = go;
        // The item is placed at objectPostion's origin with no local rotation.
        go.transform.parent = objectPostion;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        scaleTween?.Kill();
        colorTween?.Kill();
        
        // Punches the scale by 0.2 per axis for 0.3 s, with 5 vibrations and elasticity 0.5.
        transform.DOPunchScale(Vector3.one * 0.2f, 0.3f, 5, 0.5f);
    }

    public void Vacate()
    {
        isOccupied = false;
        occupyingObject = null;
        // Only the color is tweened here, and the tween is not stored in colorTween.
        spriteRenderer.DOColor(originalColor, animationDuration);
    }

    private void OnDestroy()
    {
        // Stops tweens that would otherwise keep running against this destroyed object.
        scaleTween?.Kill();
        colorTween?.Kill();
    }
    
    public bool IsOccupied() => isOccupied;

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, activationRadius);
    }
}
