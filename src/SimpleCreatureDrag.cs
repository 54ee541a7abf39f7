using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Lets the player pick up an object with the mouse through Unity's OnMouse callbacks, move it with
/// the cursor and drop it. Hovering plays a click sound, switches to a grab cursor and fades an
/// outline in. Pressing raises the sort order, stores the grab offset and notifies DragDropManager,
/// and dragging moves and tilts the object. Releasing restores the sort order and cursor, turns the
/// outline off if the mouse has left, notifies the manager and plays DropEffect. Update eases the
/// scale up while dragging, and eases scale and rotation back afterwards.
/// </summary>
public class SimpleCreatureDrag : MonoBehaviour
{
    [Header("Обводка")]
    public SpriteRenderer outlineSprite;
    public float outlineColorAnimationDuration = 0.3f;
    public Color outlineOnColor = new Color(0f, 0f, 0f, 1f);
    public Color outlineOffColor = new Color(0f, 0f, 0f, 0f);
    
    [Header("Настройки")]
    public float tiltStrength = 2f;          // Чувствительность наклона
    public float maxTilt = 30f;             // Максимальный угол отклонения
    public float rotationSpeed = 10f;       // Плавность поворота
    public float resetRotationSpeed = 5f;   // Скорость возврата в исходную позицию
    public float dragScaleMultiplier = 1.2f;// Увеличение размера при захвате
    public float scaleSpeed = 8f;           // Плавность изменения масштаба
    
    public SortingGroup SortingGroup;
    public ParticleSystem DropEffect;
    
    private Camera cam;
    private bool isDragging;
    private Vector3 grabOffset;
    private Vector3 lastMousePos;
    private float zDistance;
    private Vector3 originalScale;           // Исходный масштаб
    private int originalSortingOrder;         // Исходный sorting order
    private bool isMouseOver;                // Флаг для отслеживания наведения
    private Tween outlineColorTween;

    void Start()
    {
        cam = Camera.main;
        originalScale = transform.localScale;
        // Captured once, so any later change to the group's order is overwritten on release.
        originalSortingOrder = SortingGroup.sortingOrder;
    }

    void OnMouseEnter()
    {
        isMouseOver = true;
        AudioManager.Instance.PlaySound("click");

        // Меняем курсор только если не в режиме перетаскивания
        if (!isDragging && CursorManager.Instance != null)
        {
            // Skipped while CursorManager reports a grab, so hovering does not change the cursor
            // or outline during a drag.
            if (!CursorManager.Instance.IsGrabbing)
            {
                CursorManager.Instance.SetGrabCursor();
                OnOutline();
            }
        }
    }

    void OnMouseExit()
    {
        isMouseOver = false;
        
        // Возвращаем обычный курсор только если не в режиме перетаскивания
        if (!isDragging && CursorManager.Instance != null)
        {
            if (!CursorManager.Instance.IsGrabbing)
            {
                CursorManager.Instance.SetDefaultCursor();
                OffOutline();
            }
        }
    }

    void OnMouseDown()
    {
        isDragging = true;
        // 999 draws the object above siblings with lower orders while it is held; OnMouseUp
        // restores the stored original.
        SortingGroup.sortingOrder = 999;
        
        // The screen z is the object's depth from the camera; passing it back to
        // ScreenToWorldPoint keeps the object on the same plane, including with a perspective
        // camera.
        zDistance = cam.WorldToScreenPoint(transform.position).z;

        Vector3 mouseScreen = new Vector3(
            Input.mousePosition.x, 
            Input.mousePosition.y, 
            zDistance
        );
        Vector3 mouseWorld = cam.ScreenToWorldPoint(mouseScreen);
        // The offset keeps the clicked point under the cursor, so the pivot does not snap to it.
        grabOffset = transform.position - mouseWorld;
        lastMousePos = mouseWorld;
        
        // Регистрируем начало перетаскивания в менеджере
        DragDropManager.Instance.StartDragging(gameObject);
        
        // Меняем курсор на состояние "захвата"
        if (CursorManager.Instance != null)
        {
            CursorManager.Instance.SetGrabbingCursor();
        }
    }

    void OnMouseDrag()
    {
        if (!isDragging) return;

        Vector3 mouseScreen = new Vector3(
            Input.mousePosition.x, 
            Input.mousePosition.y, 
            zDistance
        );
        Vector3 mouseWorld = cam.ScreenToWorldPoint(mouseScreen);

        // Перемещаем объект
        transform.position = mouseWorld + grabOffset;

        // Наклон в противоположную сторону от движения
        float tiltAngle = Mathf.Clamp(-(mouseWorld - lastMousePos).x * tiltStrength, -maxTilt, maxTilt);
        // Tilt comes from the horizontal move since the previous drag frame: moving 0.5 units
        // right with tiltStrength 2 gives −1°, clamped to ±maxTilt.
        Quaternion targetRotation = Quaternion.Euler(0, 0, tiltAngle);
        // Lerp with Time.deltaTime × rotationSpeed closes a fraction of the gap each frame, about
        // 1/6 at 60 fps with speed 10.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);

        lastMousePos = mouseWorld;
    }

    void OnMouseUp()
    {
        // Ignores a release that had no matching press on this object.
        if (!isDragging) return;
        isDragging = false;
        // Восстанавливаем исходное значение sortingOrder
        SortingGroup.sortingOrder = originalSortingOrder;
        
        // Возвращаем курсор в зависимости от того, находится ли мышь над объектом
        if (CursorManager.Instance != null)
        {
            // If the mouse is still over the object, the grab cursor and outline stay on;
            // otherwise both are reset.
            if (isMouseOver)
            {
                CursorManager.Instance.SetGrabCursor();
            }
            else
            {
                CursorManager.Instance.SetDefaultCursor();
                OffOutline();
            }
        }
        
        // Регистрируем окончание перетаскивания в менеджере
        DragDropManager.Instance.StopDragging(gameObject);
        
        DropEffect?.Play();
    }

    void Update()
    {
        // Idle frames ease the rotation to upright and the scale back to originalScale; scaleSpeed
        // 8 at 60 fps closes about 13% of the gap per frame.
        if (!isDragging)
        {
            // Плавный возврат в исходное состояние
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.deltaTime * resetRotationSpeed);
            
            // Плавное возвращение к исходному размеру
            transform.localScale = Vector3.Lerp(transform.localScale, originalScale, Time.deltaTime * scaleSpeed);
            return;
        }

        // Плавное увеличение при захвате
        Vector3 targetScale = originalScale * dragScaleMultiplier;
        // With the default multiplier of 1.2, the held object approaches 120% of its original
        // scale.
        transform.localScale = Vector3.Lerp(transform.localScale, targetScale, Time.deltaTime * scaleSpeed);
    }

    public void OnOutline()
    {
        // The previous color tween is killed first so that quick hover changes never leave two
        // tweens driving the color.
        outlineColorTween?.Kill();
        outlineColorTween = outlineSprite.DOColor(outlineOnColor, outlineColorAnimationDuration)
            .SetEase(Ease.OutBack);
    }

    public void OffOutline()
    {
        outlineColorTween?.Kill();
        outlineColorTween = outlineSprite.DOColor(outlineOffColor, outlineColorAnimationDuration)
            .SetEase(Ease.OutBack);
    }
}
