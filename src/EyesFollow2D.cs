using UnityEngine;

public class EyesFollow2D : MonoBehaviour
{
    [Header("Настройки глаз")]
    [SerializeField] private Transform leftEye;     // Левый глаз
    [SerializeField] private Transform rightEye;    // Правый глаз
    [SerializeField] private Transform centerPoint; // Центр между глазами (опорная точка)
    
    [Header("Параметры движения")]
    [SerializeField] private float moveRadius = 0.5f;   // Радиус движения каждого глаза
    [SerializeField] private float smoothSpeed = 10f;   // Скорость интерполяции (плавность)
    
    [Header("Отладка и проверка")]
    [SerializeField] private bool showGizmos = true;    // Показывать ли отладочные линии
    private Color gizmoColor = Color.green; // Цвет гизмо-линий

    private Vector3 leftEyeStartPos;
    private Vector3 rightEyeStartPos;
    private Camera mainCamera;

    private void Start()
    {
        mainCamera = Camera.main;
        
        if (leftEye != null)
        {
            leftEyeStartPos = leftEye.localPosition;
        }
        
        if (rightEye != null)
        {
            rightEyeStartPos = rightEye.localPosition;
        }
        
        // Создаем центральную точку, если она не назначена
        if (centerPoint == null && leftEye != null && rightEye != null)
        {
            GameObject centerObj = new GameObject("EyeCenter");
            centerPoint = centerObj.transform;
            centerPoint.SetParent(transform);
            // The generated center sits midway between the two eyes' starting local positions,
            // parented to this object.
            centerPoint.localPosition = (leftEyeStartPos + rightEyeStartPos) * 0.5f;
        }
    }

    private void Update()
    {
        // Without both eyes, a center and a main camera there is nothing to move, so the frame is
        // skipped.
        if (leftEye == null || rightEye == null || centerPoint == null || mainCamera == null)
            return;

        // Получаем позицию мыши в мировых координатах
        Vector3 mousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        // The camera's depth is dropped so the direction is measured in the 2D plane.
        mousePosition.z = 0;

        // Вычисляем направление от центра глаз к курсору
        Vector3 direction = (mousePosition - centerPoint.position).normalized;

        // Двигаем оба глаза в одном направлении
        MoveEyesToDirection(direction);
    }

    private void MoveEyesToDirection(Vector3 direction)
    {
        // Вычисляем новые позиции для обоих глаз
        Vector3 targetLeftPos = leftEyeStartPos + direction * moveRadius;
        Vector3 targetRightPos = rightEyeStartPos + direction * moveRadius;
        
        // Плавно перемещаем глаза к новым позициям
        leftEye.localPosition = Vector3.Lerp(
            leftEye.localPosition, 
            targetLeftPos, 
            Time.deltaTime * smoothSpeed
        );
        
        rightEye.localPosition = Vector3.Lerp(
            rightEye.localPosition, 
            targetRightPos, 
            Time.deltaTime * smoothSpeed
        );
    }

    private void OnDrawGizmosSelected()
    {
        if (!showGizmos)
            return;

        if (centerPoint != null)
        {
            // Рисуем радиус движения для каждого глаза
            Gizmos.color = gizmoColor;
            // leftEye and rightEye are not null-checked here, only centerPoint.
            Gizmos.DrawWireSphere(leftEye.position, moveRadius);
            Gizmos.DrawWireSphere(rightEye.position, moveRadius);
        }
    }
}
