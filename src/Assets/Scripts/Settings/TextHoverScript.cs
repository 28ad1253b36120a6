/*
 * Tints a TextMeshPro label with hoverColor while the pointer is over this UI element, and back to
 * normalColor when it leaves.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class TextHoverScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private TMP_Text buttonText;
    [SerializeField] private Color normalColor = Color.white;
    [SerializeField] private Color hoverColor = Color.yellow;

    void Awake()
    {
        // Falls back to the first TMP_Text on this object or its children; if none is found, both
        // handlers do nothing.
        if (buttonText == null)
        {
            buttonText = GetComponentInChildren<TMP_Text>();
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (buttonText != null) {
            buttonText.color = hoverColor;
        }
    } 

    public void OnPointerExit(PointerEventData eventData)
    {
        if (buttonText != null)
        {
            buttonText.color = normalColor;
        }
    }
}
