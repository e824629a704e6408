using UnityEngine;
using UnityEngine.EventSystems;

// The cursor drawn while the system cursor is locked: it follows the mouse inside the screen and clicks the button under it.
public class UICursor : MonoBehaviour
{
    Canvas canvas;
    InputManager input;

    public void Setup(Canvas canvas)
    {
        this.canvas = canvas;
        gameObject.SetActive(true);
    }

    void OnEnable()
    {
        input = FloatingWorldOrigin.playerInteracts.Count > 0 ? FloatingWorldOrigin.playerInteracts[0].input : FindObjectOfType<InputManager>();
        input.PrimaryActionPressed += Click;
    }

    void OnDisable()
    {
        input.PrimaryActionPressed -= Click;
    }

    void Update()
    {
        RectTransform rectTransform = (RectTransform)transform;
        rectTransform.anchoredPosition += input.MouseDelta;
        // A UI position is its screen pixel, so the clamp works whatever the anchors.
        Vector2 position = transform.position;
        Vector2 clamped = new Vector2(Mathf.Clamp(position.x, 0, Screen.width), Mathf.Clamp(position.y, 0, Screen.height));
        rectTransform.anchoredPosition += clamped - position;
    }

    // Clicks the first active button of the canvas it shows on that lies under it.
    void Click()
    {
        if (!canvas)
        {
            return;
        }
        foreach (Pigeon.Button button in canvas.GetComponentsInChildren<Pigeon.Button>())
        {
            if (button.gameObject.activeInHierarchy && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)button.transform, transform.position))
            {
                button.OnPointerDown(new PointerEventData());
                return;
            }
        }
    }
}
