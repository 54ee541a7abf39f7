using UnityEngine;
using System.Collections;

public class JarBubbleSpawner : MonoBehaviour
{
    [Header("Ссылки")]
    public BubbleBoundaries boundaries;  // Границы пузырей

    /// <summary>
    /// The curves are sampled at this value directly. SetTemperature clamps it to 0..1.
    /// </summary>
    [Header("Температура (0..1)")]
    [Range(0, 1)]
    public float temperature = 0.1f; // значение от 0 (медленный спавн) до 1 (быстрый)

    [Header("Зависимости от температуры")]
    public AnimationCurve spawnRateCurve;  // зависимость скорости спавна
    public float spawnRateMultiplier;
    public AnimationCurve speedCurve;      // зависимость скорости движения
    public float speedMultiplier;

    [Header("Параметры пузырьков")]
    public string[] sortingLayers;         // слои, в которых могут спавниться пузыри

    [Header("Случайные отклонения")]
    public float speedRandomRange = 0.5f;   // диапазон случайного отклонения скорости

    private void Start()
    {
        // Если не назначены границы — пробуем найти автоматически
        if (boundaries == null)
        {
            boundaries = FindObjectOfType<BubbleBoundaries>();
        }

        // The loop runs for as long as this component keeps its coroutines.
        StartCoroutine(SpawnRoutine());
    }

    private IEnumerator SpawnRoutine()
    {
        while (true)
        {
            // Получаем интервал спавна из кривой
            var spawnInterval = spawnRateCurve.Evaluate(temperature) * spawnRateMultiplier;

            // Ожидаем интервал
            yield return new WaitForSeconds(spawnInterval);

            // Spawning comes after the wait, so the first bubble appears one interval after start.
            SpawnBubble();
        }
    }

    private void SpawnBubble()
    {
        // Without boundaries nothing spawns, but the loop keeps running.
        if (boundaries == null)
        {
            return;
        }

        // Случайная позиция по X
        var randomX = Random.Range(boundaries.WorldMinX, boundaries.WorldMaxX);
        var spawnPos = new Vector3(randomX, boundaries.WorldLowerY, 0f);

        // Берём пузырёк из пула
        JarBubble bubble = JarBubblePool.Instance.GetBubble(spawnPos);

        // Случайные прозрачность и размер
        float alpha = Random.Range(0.0f, 0.75f);
        float size = Random.Range(0.2f, 1f);

        // Случайно выбираем слой
        // sortingLayers must hold at least one entry.
        string selectedLayer = sortingLayers[Random.Range(0, sortingLayers.Length)];

        // Случайный + зависимый от температуры множитель скорости
        float baseSpeed = speedCurve.Evaluate(temperature);
        // For example, a base of 1, an offset within ±0.5 and a multiplier of 2 give a speed of
        // 1..3, never below 0.1.
        float randomSpeedOffset = Random.Range(-speedRandomRange, speedRandomRange);
        float finalSpeed = (baseSpeed + randomSpeedOffset) * speedMultiplier;
        // Убедимся, что скорость положительная
        finalSpeed = Mathf.Max(0.1f, finalSpeed);

        // Инициализируем пузырёк
        bubble.Init(
            boundaries.WorldUpperY,
            alpha,
            size,
            finalSpeed,
            selectedLayer
        );

        // Делаем пузырёк дочерним объектом
        bubble.transform.parent = transform;
    }

    /// <summary>
    /// Устанавливает новое значение температуры и при необходимости перезапускает корутину спавна.
    /// </summary>
    public void SetTemperature(float newTemp)
    {
        // Ограничиваем диапазон
        temperature = Mathf.Clamp(newTemp, 0f, 1f);

        // Останавливаем предыдущую корутину, чтобы не было дублирующих циклов
        StopAllCoroutines();
        // Запускаем новую
        StartCoroutine(SpawnRoutine());
    }
}
