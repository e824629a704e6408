/*
 * Each frame eases menu along x, or y when vertical, toward menuIndex * menuLength, covering 15 *
 * deltaTime of the gap; the two public methods change menuIndex.
 */
using UnityEngine;

public class MovingMenu : MonoBehaviour
{
    public RectTransform menu;

    public int mainMenuIndex;
    int menuIndex;

    public float menuLength;

    public bool vertical;

    private void Update()
    {
        menu.localPosition = vertical ? new Vector2(menu.localPosition.x, Mathf.Lerp(menu.localPosition.y, menuIndex * menuLength, 15f * Time.deltaTime)) : new Vector2(Mathf.Lerp(menu.localPosition.x, menuIndex * menuLength, 15f * Time.deltaTime), menu.localPosition.y);
    }

    public void IncreaseMenuIndex(int increase)
    {
        menuIndex += increase;
    }

    public void SetMenuIndex(int index)
    {
        menuIndex = index;
    }
}
