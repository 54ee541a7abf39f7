/*
 * Writes both dropdown indices to the text when the button is clicked.
 */
using TMPro;
using UnityEngine;

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;
    
    public void OnButtonClick()
    {
        // Only the second dropdown's value decides: anything above -1 counts as a selection.
        text.text = dropdownWithPlaceholder.value > -1 ? "Selected values:\n" + dropdownWithoutPlaceholder.value.ToString() + " - " + dropdownWithPlaceholder.value.ToString() : "Error: Please make a selection";
    }
}
