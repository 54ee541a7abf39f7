/*
 * Runs drag and drop of items onto DropZones from one persistent instance. Zones are gathered at
 * Start, or again by RefreshDropZones. StartDragging pauses the item's JarShake and
 * TemperatureController and frees the zone that held it. While an item is dragged, Update chooses
 * the nearest free zone in range every frame. StopDragging snaps the item to that zone, or back to
 * its previous zone, and then resets all drag state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DragDropManager : MonoBehaviour
{
    [Header("Настройки")]
    private List<DropZone> allDropZones = new();
    private DropZone currentSelectedZone;
    private GameObject currentDraggedItem;
    private DropZone previousZone;

    // Singleton
    private static DragDropManager _instance;
    public static DragDropManager Instance => _instance;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        RefreshDropZones(); // Инициализация списка зон
    }

    // Метод для автоматического поиска зон
    public void RefreshDropZones()
    {
        // Zones created or activated after this call are missed until it runs again.
        allDropZones = FindObjectsOfType<DropZone>().ToList();
    }

    private void Update()
    {
        // With no item being dragged, zones are left as they are.
        if (currentDraggedItem == null) return;
        var dragPosition = currentDraggedItem.transform.position;
        SelectClosestZone(dragPosition);
    }

    private void SelectClosestZone(Vector3 dragPosition)
    {
        DropZone closestZone = null;
        var minDistance = float.MaxValue;

        // Поиск ближайшей зоны
        foreach (var zone in allDropZones)
        {
            // Occupied zones are never candidates, and the second loop does not restyle them
            // either.
            if (zone.IsOccupied()) continue;
            var distance = Vector3.Distance(dragPosition, zone.transform.position);

            // A zone counts only inside its own radius: a zone 1.0 away with radius 0.8 is
            // skipped, while one 1.5 away with radius 2 is taken. On equal distances the first
            // zone in the list is kept.
            if (distance <= zone.activationRadius && distance < minDistance)
            {
                minDistance = distance;
                closestZone = zone;
            }
        }

        // Обновление состояния всех зон
        foreach (var zone in allDropZones.Where(zone => !zone.IsOccupied()))
        {
            // Every free zone is styled each frame, so all of them stay highlighted during a drag
            // and only the chosen one is selected.
            if (zone == closestZone)
                zone.Select();
            else
                zone.Highlight();
        }

        // Stays null when no free zone is in range, which lets StopDragging fall back to
        // previousZone.
        currentSelectedZone = closestZone;
    }

    public void StartDragging(GameObject draggedItem)
    {
        currentDraggedItem = draggedItem;

        var shake = draggedItem.GetComponent<JarShake>();
        if (shake != null) shake.IsWork = false;
        var temperatureController = draggedItem.GetComponent<TemperatureController>();
        if (temperatureController != null) temperatureController.IsWork = false;
       
        // The old zone is vacated at once, so Update can offer it again as a target.
        var currentZone = GetZoneByItem(draggedItem);
        if (currentZone != null)
        {
            previousZone = currentZone;
            currentZone.Vacate();
        }
    }

    public void StopDragging(GameObject draggedItem)
    {
        // An item dropped out of range goes back to its old zone. If it came from no zone and no
        // zone is selected, it stays where it was dropped.
        currentSelectedZone = currentSelectedZone ?? previousZone;
        
        if (currentSelectedZone != null)
        {
            // Occupy then reparents the item and zeroes its local position, so the final spot is
            // the zone's objectPostion.
            draggedItem.transform.position = currentSelectedZone.transform.position;
            currentSelectedZone.Occupy(draggedItem);
            var audioSource = draggedItem.GetComponent<AudioSource>();
            // The sound plays only when the item actually lands in a zone.
            if (audioSource) audioSource.Play();
        }

        // Сброс состояний после перетаскивания
        foreach (var zone in allDropZones) zone.Deselect();

        // These are cleared so Update stops selecting zones and the next drag does not fall back to
        // this drag's zone.
        currentSelectedZone = null;
        currentDraggedItem = null;
        previousZone = null;
        
        // Shaking and temperature resume only after the drop state has been cleared.
        var shake = draggedItem.GetComponent<JarShake>();
        if (shake != null) shake.IsWork = true;
        var temperatureController = draggedItem.GetComponent<TemperatureController>();
        if (temperatureController != null) temperatureController.IsWork = true;
    }

    /// <summary>
    /// Compares by reference and returns null when no zone holds the item.
    /// </summary>
    private DropZone GetZoneByItem(GameObject item)
    {
        foreach (var zone in allDropZones)
            if (zone.occupyingObject == item)
                return zone;
        return null;
    }
}
