using UnityEngine;
using TMPro;


public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text = null;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder = null;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder = null;

    public void OnButtonClick() // Make the button call this method on click to show what values were chosen
    {
        // A placeholder value of -1 counts as no selection. The other dropdown's value is printed
        // without a check.
        text.text =   dropdownWithPlaceholder.value > -1 
                    ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value 
                    : "Error: Please make a selection";
    }
}
