/*
 * Keeps a single cursor manager that survives scene loads and swaps the cursor texture among three
 * states. Each setter calls Cursor.SetCursor only when the stored state differs from the requested
 * one. Other code can read IsGrabbing to learn whether the grabbing state is active.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    [Header("Курсоры")]
    public Texture2D defaultCursor;
    public Texture2D grabCursor;
    public Texture2D grabbingCursor;

    [Header("Настройки")]
    public Vector2 hotSpot = Vector2.zero;
    public CursorMode cursorMode = CursorMode.Auto;

    private static CursorManager _instance;
    public static CursorManager Instance => _instance;

    // Текущее состояние курсора
    private CursorState currentState = CursorState.Default;

    public bool IsGrabbing => currentState == CursorState.Grabbing;
    
    public enum CursorState
    {
        Default,
        Grab,
        Grabbing
    }

    private void Awake()
    {
        // The first instance wins; any later copy destroys its whole GameObject, including other
        // components on it.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            
            // Инициализация стандартного курсора
            Cursor.SetCursor(defaultCursor, hotSpot, cursorMode);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    public void SetDefaultCursor()
    {
        // currentState starts as Default, so calling this before any other setter changes nothing;
        // Awake has already applied the default texture.
        if (currentState != CursorState.Default)
        {
            currentState = CursorState.Default;
            Cursor.SetCursor(defaultCursor, hotSpot, cursorMode);
        }
    }

    public void SetGrabCursor()
    {
        if (currentState != CursorState.Grab)
        {
            currentState = CursorState.Grab;
            Cursor.SetCursor(grabCursor, hotSpot, cursorMode);
        }
    }

    public void SetGrabbingCursor()
    {
        if (currentState != CursorState.Grabbing)
        {
            currentState = CursorState.Grabbing;
            Cursor.SetCursor(grabbingCursor, hotSpot, cursorMode);
        }
    }
}
