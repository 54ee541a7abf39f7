using UnityEngine;

public static class ArrayExtensions
{
    /// <summary>
    /// Возвращает случайный элемент из массива
    /// </summary>
    /// <typeparam name="T">Тип элементов массива</typeparam>
    /// <param name="array">Массив</param>
    /// <returns>Случайный элемент массива</returns>
    public static T GetRandom<T>(this T[] array)
    {
        // Null and empty both log and return default(T), which is null for reference types;
        // callers must handle that.
        if (array == null || array.Length == 0)
        {
            Debug.LogWarning("Попытка получить случайный элемент из пустого массива!");
            return default(T);
        }

        // Unity's int Random.Range excludes the upper bound, so every index from 0 to Length-1 is
        // reachable.
        int randomIndex = Random.Range(0, array.Length);
        return array[randomIndex];
    }

    /// <summary>
    /// Версия для List
    /// </summary>
    public static T GetRandom<T>(this System.Collections.Generic.List<T> list)
    {
        // Same contract as the array version: default(T) on null or empty list.
        if (list == null || list.Count == 0)
        {
            Debug.LogWarning("Попытка получить случайный элемент из пустого списка!");
            return default(T);
        }

        int randomIndex = Random.Range(0, list.Count);
        return list[randomIndex];
    }
}
