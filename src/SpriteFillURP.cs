using UnityEngine;

/// <summary>
/// Keeps the 0..1 fill of its sprite and hands it to the sprite's material as a float property,
/// which the fill shader reads.
/// </summary>
public class SpriteFillURP : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private string fillProperty = "_FillAmount";
    [SerializeField][Range(0, 1)] private float fillAmount = 0f;

    public float GetCurrentFill() => fillAmount;

    public void SetFillAmount(float amount)
    {
        fillAmount = Mathf.Clamp01(amount);

        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        spriteRenderer.material.SetFloat(fillProperty, fillAmount);
    }
}
